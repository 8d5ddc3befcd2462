/*
 * Difficulty screen for a chosen level: Open keeps the LevelConfig, the Easy button starts an
 * adventure with its stages, and Back returns to world selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DifficultChooseView : ViewBase<DifficultChooseView>
{
    public Button button_Back;
    public Button button_Easy;

    private LevelConfig levelConfig;



    public void Open(LevelConfig levelConfig) {
        this.levelConfig = levelConfig;

        // Buttons are found and wired only on the first open. Later opens just replace the stored
        // config that StartGame reads.
        if (!isInit) {
            button_Back = transform.Find("BodyPanel/Button_Back").GetComponent<Button>();
            button_Easy = transform.Find("BodyPanel/Easy/Button").GetComponent<Button>();

            button_Back.onClick.AddListener(Event_Back);
            button_Easy.onClick.AddListener(StartGame);
        }

        base.Open();
    }
    public void Event_Back() {
        ViewBase<WorldSelectView>.Instance.Open();
        this.Close();
    }
    public void StartGame() {
        SingletonComponent<GameManager>.Instance.StartAdventure(Global.Mode, Global.World, levelConfig.Stages, Global.CurrentSelectSkin.ID);
        this.Close();
    }
}
