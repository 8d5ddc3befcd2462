/*
 * Shows a tooltip for the UI element it sits on when that element is clicked, after running the
 * optional OnClick callback. One Init stores free text with size and positions, the other a game
 * flow with a card or relic, and type picks how ShowTipDetail builds the tip. Types 1 and 2 are
 * card and relic tips, 3 and 4 localized text in TipView, and 5 and 6 raw text in FreeSizeTipView
 * anchored top-left or bottom-left. Card and relic tips set size, window position and arrow from
 * gameFlow, measured from the element's canvas point.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TipViewHelper : MonoBehaviour, IPointerClickHandler
{
    public GameFlow gameFlow = GameFlow.Reward;


    private string title1;
    private string title2;
    private string body1;
    Vector2 size;
    Vector2 wndPos;
    Vector2 arrowPos;
    public UnityEngine.Events.UnityAction OnClick;
    int type;
    /// <summary>
    /// Title1 and body1 hold localization keys that are resolved only when the tip is shown; the
    /// body2 argument is not stored.
    /// </summary>
    public void Init(string title1, string title2,string body1,string body2, Vector2 size,Vector2 pos,Vector2 arrowPos,int type = 3)
    {
        this.title1 = title1;
        this.body1 = body1;
        this.size = size;
        this.wndPos = pos;
        this.arrowPos = arrowPos;
        this.type = type;
    }
    Card card;
    Relics relics;
    /// <summary>
    /// Used for card (type 1) and relic (type 2) tips; ShowTipDetail reads the matching card or
    /// relic without a null check.
    /// </summary>
    public void Init(GameFlow gameFlow, int type, Card card = null, Relics relics = null)
    {
        this.gameFlow = gameFlow;
        this.type = type;
        this.card = card;
        this.relics = relics;
    }
    public void ShowTipDetail()
    {
        string tipTitle1 = null;
        string tipBody1 = null;
        string body2 = null;
        int imageIndex = 0;
        // This canvas point is where the tip points, and GetWndPos builds window positions from
        // the same point.
        Vector2 canvasPoint = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform);
        switch (type)
        {
            case 1:
                // IDs above 10000 get the green asterisked title style that the upgraded card
                // title also uses.
                if (card.ID > 10000)
                {
                    title1 = string.Format("<Size=50><color=#0f0>{0}*</color></size>", LocalizationManager.GetParam(card.CardName));
                    tipBody1 = LocalizationManager.GetParam(card.CardDescription);
                }
                else
                {
                    title1 = string.Format("<Size=50><color=#F7EFD8FF>{0}</color></size>", LocalizationManager.GetParam(card.CardName));
                    tipBody1 = LocalizationManager.GetParam(card.CardDescription);
                }
                body2 = null;
                int cost = -1;
                int upCost = -1;
                int[] upBuffs = null;
                // Cost comes from the card's ammo string, with hero data as both arguments;
                // outside battle and adventure each GetHeroData call builds a new model.
                cost = AttributeInterPreter.ConvorStringToInt(card.CardAmmo, BattleHelper.GetHeroData(),BattleHelper.GetHeroData());
                switch (gameFlow)
                {
                    case GameFlow.SelectHero:
                    case GameFlow.CardBrowser:
                    case GameFlow.RemoveCard:
                        size = new Vector2(820, 280);
                        // Browsing flows place the window at a fixed x derived from screen width
                        // and fringe and follow only the element's y, with no arrow.
                        wndPos = new Vector2((int)Global.ScreenRealSize.x / 2 - (Global.Fringe.x + 500f + 380 + 30f + 410 + 20), canvasPoint.y + 25);
                        arrowPos = Vector2.zero;
                        break;
                    case GameFlow.SelectModel:
                        // Keeps whatever size and positions the fields already hold.
                        break;
                    case GameFlow.Battle:
                        size = new Vector2(820, 280);
                        // GetWndPos adds only the offset, so the window sits 330 units above the
                        // element; size and trigger size do not change it.
                        wndPos = GetWndPos(size, new Vector2(240, 330), new Vector2(0, 330));
                        arrowPos = new Vector2(0, -size.y / 2 - 30);
                        break;
                    // DisCard leaves arrowPos as set by Init or by an earlier show.
                    case GameFlow.DisCard:
                        size = new Vector2(820, 280);
                        wndPos = GetWndPos(size, new Vector2(240, 330), new Vector2(0, 330));
                        break;
                    case GameFlow.Reward:
                        imageIndex = 1;
                        size = new Vector2(1080, 200);
                        wndPos = GetWndPos(size, new Vector2(240, 330), new Vector2(0, 330));
                        arrowPos = new Vector2(0, -size.y / 2 - 30);
                        break;
                    case GameFlow.Shop:
                        imageIndex = 1;
                        size = new Vector2(1080, 200);
                        wndPos = GetWndPos(size, new Vector2(240, 330), new Vector2(0, 330));
                        arrowPos = new Vector2(0, -size.y / 2 - 30);
                        break;
                    case GameFlow.UpdateCard:
                        // Fills the second panel from the card named by UpgradeCardID, at a fixed
                        // y of 190, with the upgraded cost evaluated the same way as the base
                        // cost.
                        Card upCard = CardDictionary.GetParam(card.UpgradeCardID);
                        title2 = string.Format("<Size=50><color=#0f0>{0}*</color></size>", LocalizationManager.GetParam(upCard.CardName));
                        body2 = LocalizationManager.GetParam(upCard.CardDescription);
                        upBuffs = upCard.BuffHighActionIDs;

                        size = new Vector2(820, 280);
                        wndPos = new Vector2((int)Global.ScreenRealSize.x / 2 - (Global.Fringe.x + 500f + 380 + 30f + 410 + 20), 190);
                        arrowPos = Vector2.zero;
                        upCost = AttributeInterPreter.ConvorStringToInt(upCard.CardAmmo, BattleHelper.GetHeroData(), BattleHelper.GetHeroData());
                        break;
                    default:
                        break;
                }

                ViewBase<TipView>.Instance.ShowTip(canvasPoint, imageIndex, wndPos, arrowPos,
                    title1, tipBody1, cost, card.BuffHighActionIDs, title2, body2, upCost, upBuffs);
                break;
            case 2:
                imageIndex = 1;
                title1 = string.Format("<Size=50><color=#F7EFD8FF>{0}</color></size>", LocalizationManager.GetParam(relics.name));
                tipBody1 = LocalizationManager.GetParam(relics.Description);
                switch (gameFlow)
                {
                    case GameFlow.Battle:
                        size = new Vector2(820, 280);
                        wndPos = GetWndPos(size, new Vector2(240, 330), new Vector2(0, 330));
                        arrowPos = new Vector2(0, -size.y / 2 - 30);
                        // Relic tips in battle use box image 0, not the 1 that the other relic
                        // flows keep.
                        imageIndex = 0;
                        break;
                    case GameFlow.Reward:
                        size = new Vector2(1080, 200);
                        wndPos = GetWndPos(size, new Vector2(240, 330), new Vector2(0, 330));
                        arrowPos = new Vector2(0, -size.y / 2 - 30);
                        break;
                    case GameFlow.Shop:
                        size = new Vector2(1080, 200);
                        wndPos = GetWndPos(size, new Vector2(240, 330), new Vector2(0, 330));
                        arrowPos = new Vector2(0, -size.y / 2 - 30);
                        break;
                    // Places the window 200 units below the element and puts the arrow above the
                    // box, the reverse of the other flows.
                    case GameFlow.Top:
                        size = new Vector2(800, 200);
                        wndPos = GetWndPos(size, new Vector2(100, 100), new Vector2(0, -200));
                        arrowPos = new Vector2(0, size.y / 2 + 30);
                        break;
                    default:
                        break;
                }
                ViewBase<TipView>.Instance.ShowTip(canvasPoint, imageIndex, wndPos, arrowPos,
                    title1, tipBody1, title2, body2);
                break;
            case 3:
                // Type 3 uses the size and positions stored by the text Init and only styles and
                // localizes the text.
                tipTitle1 = string.Format("<Size=50><color=#F7EFD8FF>{0}</color></size>", LocalizationManager.GetParam(title1));
                tipBody1 = LocalizationManager.GetParam(body1);
                imageIndex = 1;
                ViewBase<TipView>.Instance.ShowTip(canvasPoint, imageIndex, wndPos, arrowPos,
                    tipTitle1, tipBody1, title2, body2);
                break;
            case 4:
                // Type 4 places the window 200 units below the element, keeps the stored size and
                // arrow, uses image 0 and adds no title styling.
                wndPos = GetWndPos(size, new Vector2(100, 100), new Vector2(0, -200));
                tipTitle1 = string.Format(LocalizationManager.GetParam(title1));
                tipBody1 = LocalizationManager.GetParam(body1);
                ViewBase<TipView>.Instance.ShowTip(canvasPoint, imageIndex, wndPos, arrowPos,
                    tipTitle1, tipBody1, title2, body2);
                break;
            case 5:
                // Types 5 and 6 show body1 as given, without localizing it, offset from the
                // element's canvas point.
                ViewBase<FreeSizeTipView>.Instance.ShowTip(AnchorDir.LeftTop, 0, Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform), new Vector2(-40, 70), body1, TextAnchor.MiddleLeft, false);
                break;
            case 6:
                ViewBase<FreeSizeTipView>.Instance.ShowTip(AnchorDir.LeftBottom, 0, Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform), new Vector2(-40, 70), body1, TextAnchor.MiddleLeft, false);
                break;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The callback runs before the tip is built, so it can change fields such as type or
        // gameFlow that ShowTipDetail then reads.
        if (OnClick != null)
        {
            OnClick();
        }
        ShowTipDetail();
    }

    public Vector2 GetWndPos(Vector2 WndSize, Vector2 TriggerSize, Vector2 offset)
    {
        // Returns the element's canvas point plus offset; WndSize and TriggerSize are accepted but
        // not used.
        Vector2 canvasPoint = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform);
        canvasPoint = canvasPoint + offset;
        return canvasPoint;
    }
}
