/*
 * Drives the battle screen overlay. Init finds the child objects, loads the state-bar and
 * condition prefabs, wires the setting and end-turn buttons, and builds one ammo slot per
 * AdventureData.AmmoMax under the Ammo node. Refresh just reruns Init, so Init must have run
 * before AddOneCharacterStateBar or UpdateAmmoNum use the prefab, the parent and the slot array.
 * StartTurn shows the end-turn button, and EndTurn hides it again as it hands the turn to
 * BattleControl.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BattleMainView : ViewBase<BattleMainView>
{
    public Button SettingButton;
    public Button EndTurnButton;

    GameObject CharacterStateBarPrefab;//战斗内属性栏状态框
    public GameObject conditionPrefab;//角色状态在属性栏弹出层图标
    Transform statebar;//状态框父节点

    Transform ammobar;
    GameObject[] ammoSlots;
    int lastAmmo;

    public BattleMainView() { }
    public override void Refresh()
    {
        Init();
        
    }
    public void Init()
    {
        CharacterStateBarPrefab = SingletonComponent<PrefabManager>.Instance.GetPrefab("Prefab/ViewElement/CharacterStateBar");
        conditionPrefab = Resources.Load("Prefab/ViewElement/conditionPrefab") as GameObject;
        statebar = transform.Find("StateBar");
        SettingButton = transform.Find("SettingButton").GetComponent<Button>();
        SettingButton.onClick.AddListener(() => { ViewBase<SetViewInGame>.Instance.Open(); });
        EndTurnButton = transform.Find("EndTurnButton").GetComponent<Button>();
        EndTurnButton.onClick.AddListener(EndTurn);

        ammobar = transform.Find("Ammo");
        EndTurnButton.gameObject.SetActive(false);

        ammoSlots = new GameObject[AdventureData.AmmoMax];
        for (int i = 0; i < ammoSlots.Length; i++)
        {
            ammoSlots[i] = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/ammoSlot", Vector3.zero, Vector3.one, ammobar);
        }
        lastAmmo = AdventureData.AmmoMax;
    }
    public CharacterStateBar AddOneCharacterStateBar()
    {
        
        // Spawns the bar at (10000, 10000, 10000) as a child of the StateBar node and returns its
        // CharacterStateBar component.
        return GameObject.Instantiate(CharacterStateBarPrefab, Vector3.one * 10000, Quaternion.identity, statebar).GetComponent<CharacterStateBar>();
    }
    public override void Close()
    {
        base.Close();
        
    }


    public void AddAmmo()
    {
    }
    public void UseAmmo(bool ret)
    {
    }
    public void UpdateAmmoNum(int num)
    {
        // Slots are walked from the highest down, so the first gained filled slots met are the top
        // ones. For example, with 5 slots, lastAmmo 2 and num 4: slot 5 hides, slots 4 and 3 show
        // and animate, and slots 2 and 1 show without animating.
        int gained = num - lastAmmo;
        for (int i = ammoSlots.Length; i > 0; i--)
        {
            if (i > num)
            {
                ammoSlots[i - 1].transform.Find("Image").gameObject.SetActive(false);
            }
            else
            {
                ammoSlots[i - 1].transform.Find("Image").gameObject.SetActive(true);
                if (gained > 0)
                {
                    ammoSlots[i - 1].GetComponent<Animation>().Play();
                    gained--;
                }
            }
        }

        // The baseline for the next call is read back from BattleControl's Ammo rather than taken
        // from num.
        lastAmmo = SingletonComponent<BattleControl>.Instance.Ammo.GetValue();
    }

    public void StartTurn()
    {
        EndTurnButton.gameObject.SetActive(true);
    }
    public void EndTurn()
    {
        // Nothing happens while BattleActionInterPreter.isAction is true, so the turn cannot be
        // ended in the middle of an action.
        if (BattleActionInterPreter.isAction == false)
        {
            EndTurnButton.gameObject.SetActive(false);
            SingletonComponent<BattleControl>.Instance.EndPlayerTurn();
            TipView.HideTip();
            if(Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_PlayCard") == 0)
            {
                BattleDeckView.Instance.ReleasePlayCardTutorial();
            }
        }
    }
}
