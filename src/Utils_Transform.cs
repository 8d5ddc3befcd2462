/*
 * Static UI helpers: cached lookups of the scene objects named EventSystem and Canvas, conversion
 * of a UI element's position into canvas-local coordinates, and checks of whether one rect fits
 * inside another. GetCanvas and GetCanvasRectTransform fill the same two fields, so either call
 * primes the other. IsFallInContent and CalUISafePos share one margin formula built on
 * ConvertUILocalPointToCanvasPoint.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Utils_Transform : MonoBehaviour
{
    private static EventSystem eventSystem;
    private static GraphicRaycaster graphicRaycaster;
    private static Canvas Canvas;
    private static RectTransform CanvasRectTransform;

    //摧毁所有的子物体
    public static void DeleteAllChild(Transform transform)
    {
        // The count is read once; Unity's Destroy is deferred to the end of the frame, so children
        // stay in place and GetChild(i) stays valid through the loop.
        int childcount = transform.childCount;
        for (int i= 0; i < childcount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    public static EventSystem GetEventSystem()
    {
        // Unity's == null is also true for a destroyed object, so after a scene change the next
        // call runs Find again.
        if (eventSystem == null)
        {
            eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
        }
        return eventSystem;
    }

    public static GraphicRaycaster GetGraphicRaycaster()
    {
        if (graphicRaycaster == null)
        {
            graphicRaycaster = GetCanvas().GetComponent<GraphicRaycaster>();
        }
        return graphicRaycaster;
    }

    public static Canvas GetCanvas()
    {
        if (Canvas == null)
        {
            Canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
            CanvasRectTransform = Canvas.GetComponent<RectTransform>();
        }
        return Canvas;
    }

    public static RectTransform GetCanvasRectTransform()
    {
        if (CanvasRectTransform == null)
        {
            Canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
            CanvasRectTransform = Canvas.GetComponent<RectTransform>();
        }
        return CanvasRectTransform;
    }

    //将处于Canvas子节点上的UI 转化为锚定在Canvas上
    public static Vector2 ConvertUILocalPointToCanvasPoint(Canvas canvas, Transform UI)
    {
        // Camera.main is used for world-to-screen, but the canvas's worldCamera for
        // screen-to-local; the bool result is unused and resultPoint is returned either way.
        Vector2 resultPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, UI.position);
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, resultPoint, canvas.worldCamera, out resultPoint))
        {
        }
        return resultPoint;
    }
    /// <summary>
    /// 判断物体是否在界面里
    /// </summary>
    /// <param name="target">位置物体</param>
    /// <param name="content">界面</param>
    /// <param name="offset">偏差值</param>
    public static bool IsFallInContent(RectTransform target, RectTransform Content, Vector2 offset = default(Vector2))
    {
        Vector2 WorldPos = ConvertUILocalPointToCanvasPoint(GetCanvas(), target);
        Vector2 ContentPos = ConvertUILocalPointToCanvasPoint(GetCanvas(), Content);
        bool result = false;
        // Margin is half the room left after doubling the centre distance plus offset and
        // subtracting the target size: content 400 wide, centres 100 apart, target 100, offset 0
        // give (400 - 200 - 100) / 2 = 50. The -1 limit lets a target overflow by less than one
        // unit.
        float marginX = (Content.rect.width - (Mathf.Abs(ContentPos.x - WorldPos.x) + offset.x) * 2 - target.sizeDelta.x) / 2;
        float marginY = (Content.rect.height - (Mathf.Abs(ContentPos.y - WorldPos.y) + offset.y) * 2 - target.sizeDelta.y) / 2;
        if (marginX > -1 && marginY > -1)
        {
            result = true;
        }
        return result;
    }
    //计算微调偏差值
    public static bool CalUISafePos(RectTransform target, RectTransform Content, Vector2 offset, out Vector2 NewOffset)
    {
        bool result = false;
        Vector2 WorldPos = ConvertUILocalPointToCanvasPoint(GetCanvas(), target);
        Vector2 ContentPos = ConvertUILocalPointToCanvasPoint(GetCanvas(), Content);

        // Same margins as IsFallInContent, but the result needs both to be at least 0, with no -1
        // tolerance.
        NewOffset.x = (Content.rect.width - (Mathf.Abs(ContentPos.x - WorldPos.x) + offset.x) * 2 - target.sizeDelta.x) / 2;
        NewOffset.y = (Content.rect.height - (Mathf.Abs(ContentPos.y - WorldPos.y) + offset.y) * 2 - target.sizeDelta.y) / 2;

        result = NewOffset.x >= 0 && NewOffset.y >= 0;

        // An overflowing axis keeps its negative margin, flipped to positive when the target lies
        // left of canvas centre; a fitting axis becomes 0. Margin -30 gives +30 at WorldPos.x
        // -200, but stays -30 at WorldPos.x 200.
        if (NewOffset.x < 0)
        {
            if (WorldPos.x < 0)
            {
                NewOffset.x = NewOffset.x * -1;
            }
            
        }
        else
        {
            NewOffset.x = 0;
        }

        if (NewOffset.y < 0)
        {
            if (WorldPos.y < 0)
            {
                NewOffset.y = NewOffset.y * -1;
            }
        }
        else
        {
            NewOffset.y = 0;
        }

        return result;
    }
    /// <summary>
    /// 销毁物品
    /// </summary>
    public static void DestroyGameObject(GameObject gameObject, float delay = 0)
    {
        // Lets code without a MonoBehaviour of its own call Destroy; delay is in seconds.
        Destroy(gameObject, delay);
    }
}
