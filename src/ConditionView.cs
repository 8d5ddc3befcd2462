/*
 * Shows one condition icon with its remaining duration: SetCondition stores the HighAction and
 * loads its sprite, then UpdateCondtion shows the duration text unless the stored action's
 * keywords include AK_BuffNoNumber.
 */
using UnityEngine;
using UnityEngine.UI;
public class ConditionView : MonoBehaviour
{
    public Image conditionImage;

    public Text conditionTurn;

    public HighAction highAction;

    private void Awake()
    {
        conditionImage = transform.Find("Image").GetComponent<Image>();

        conditionTurn = transform.Find("Text").GetComponent<Text>();
    }

    public void SetCondition(HighAction newHighAction)
    {
        highAction = newHighAction;

        conditionImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", highAction.IconName);
        UpdateCondtion(highAction);
    }

    public void UpdateCondtion(HighAction newHighAction)
    {
        // The keyword check reads the stored highAction, while the number comes from the argument.
        if (highAction.Keywords.Contains("AK_BuffNoNumber"))
        {
            conditionTurn.gameObject.SetActive(false);
        }
        else
        {
            conditionTurn.text = newHighAction.BuffDuration.ToString();
            conditionTurn.gameObject.SetActive(true);
        }
    }
}
