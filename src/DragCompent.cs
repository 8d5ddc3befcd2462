using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
public class DragCompent : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    private Canvas canva;
    private RectTransform canvasRect;
    private Vector3 dragOffset;
    /// <summary>
    /// Static, so every card shares one drag flag, and ending or breaking any drag clears it for
    /// all.
    /// </summary>
    private static bool isDrag = false; //表示手是否按住了
    public Image image;
    public CanvasGroup canvsGroup;
    public UnityEngine.Events.UnityAction<GameObject> OnBeginDragAction;

    public UnityEngine.Events.UnityAction<GameObject> OnDragAction;

    public UnityEngine.Events.UnityAction<GameObject> OnEndDragAction;

    Ray ray;
    void Start()
    {
        canvasRect = Utils_Transform.GetCanvasRectTransform();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Drags begin only during the player's turn; otherwise no state is set here.
        if (SingletonComponent<BattleControl>.Instance.m_battleProcess != BattleProcess.PlayerTurn)
        {
            return;
        }
        // The dragged card stops catching raycasts, so the hit under the pointer is whatever lies
        // beneath it.
        image.raycastTarget = false;
        isDrag = true;
        // The grab offset keeps the card from jumping so its centre sits under the pointer.
        dragOffset = transform.position - ObjFollowMouse(eventData);//图片与点击位置偏移

        if (canvsGroup != null)
        {
            canvsGroup.blocksRaycasts = false;
        }


        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this.gameObject);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isDrag)
        {
            // The card keeps the grab offset and is also shifted one unit back on z.
            transform.position = ObjFollowMouse(eventData) + dragOffset + new Vector3(0, 0, -1f);
            if (OnDragAction != null)
            {
                GameObject nowCell = MouseRayCast(eventData);
                OnDragAction(nowCell);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // refresh card scale
        transform.localScale = Vector3.one;
        // A drag that began has its image out of the raycasts until it ends; BreakDrag leaves it so.
        bool began = !image.raycastTarget;
        isDrag = false;
        image.raycastTarget = true;
        if (canvsGroup != null)
        {
            canvsGroup.blocksRaycasts = true;
        }
        // eventData is null when this is called from the focus or pause handlers, so the end
        // callback is skipped then. It is skipped too for a drag that never began (outside the
        // player turn) or that such a handler already ended.
        if (OnEndDragAction != null && eventData != null && began)
        {
            GameObject nowCell = MouseRayCast(eventData);
            OnEndDragAction(nowCell);
        }
    }

    public void BreakDrag()
    {
        transform.localScale = Vector3.one;
        isDrag = false;
        if (canvsGroup != null)
        {
            canvsGroup.blocksRaycasts = true;
        }
    }

    private Vector3 ObjFollowMouse(PointerEventData eventData)
    {
        //image local position change to canvas localposition
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(canvasRect, eventData.position, eventData.pressEventCamera, out var localPos))
        {
        }
        else
        {
            // When the pointer can't be projected onto the canvas plane, the card's local position
            // is used.
            localPos = this.gameObject.transform.localPosition;
        }
        return localPos;
    }

    // get origin return which we hit / mouse raycast
    private GameObject MouseRayCast(PointerEventData eventData)
    {
        if (Global.raycastUI)
        {
            if (InputHelper.isMouseDownOrTouchPointOnGameObject() && eventData != null)
            {
                return eventData.pointerCurrentRaycast.gameObject;
            }
            else
            {
                return null;
            }
        }
        else
        {
            ray = Camera.main.ScreenPointToRay(InputHelper.GetMouseOrTouchPoint());
            if (Physics.Raycast(ray, out var hit))
            {
                // The collider is expected to sit on a child of the drop target; its parent is
                // what gets reported.
                return hit.collider.gameObject.transform.parent.gameObject;
            }
            return null;
        }
    }

    /// <summary>
    /// 当软件失去焦点时，如果卡片为被拖拽状态则取消拖拽
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        // This runs on any focus change, gained or lost, and resets drag state without firing
        // OnEndDragAction.
        OnEndDrag(null);
    }

    /// <summary>
    /// 当软件失去焦点时，如果卡片为被拖拽状态则取消拖拽
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        OnEndDrag(null);
    }

}
