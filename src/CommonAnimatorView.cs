/*
 * Plays card animations on one shared Animator: a card view is moved under a fixed child slot of
 * the animated object, a trigger is fired, and coroutine waits timed to the clips decide when the
 * card is pooled, when the caller's callback runs and when the view closes. Each coroutine opens
 * the view first, and the first open caches the Animator, so the field is set before any slot
 * lookup. RemoveCard and UpGradeCard start their own coroutines. IE_FusionCard is returned to the
 * caller, who must run it, for example with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CommonAnimatorView : ViewBase<CommonAnimatorView>
{
    /// <summary>
    /// Animator on this view's own GameObject, fetched in Open; every slot path below is searched
    /// under its transform.
    /// </summary>
    Animator CommonAnimator;

    public override void Open(UnityAction OnInit = null)
    {
        if (!isInit)
        {
            CommonAnimator = transform.GetComponent<Animator>();
        }

        base.Open(OnInit);
    }
    public void RemoveCard(CardView cardView,UnityAction CallBack)
    {
        StartCoroutine(IE_RemoveCard(cardView, CallBack));
    }
    IEnumerator IE_RemoveCard(CardView cardView, UnityAction CallBack)
    {
        this.Open();

        // Setting local zero centres the card in the animated slot, so it follows that slot's
        // keyframed motion.
        cardView.transform.SetParent(CommonAnimator.transform.Find("Shuffle/Card_Type"));
        cardView.transform.localPosition = Vector3.zero;
        // The card stays visible for about 0.17 s before it goes back to the pool and the consume
        // clip plays. The callback comes about 0.47 s after the start.
        yield return new WaitForSeconds(0.16666f);
        SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject); ///多余的卡牌回收到池子
        SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/remove");
        CommonAnimator.SetTrigger("Consume");
        yield return new WaitForSeconds(0.3f);

        // The callback runs before Close, while the view is still open.
        if (CallBack != null)
        {
            CallBack.Invoke();
        }
        this.Close();
    }
    public void UpGradeCard(CardView cardView, UnityAction CallBack)
    {
        StartCoroutine(IE_UpGradeCard(cardView, CallBack));
    }
    IEnumerator IE_UpGradeCard(CardView cardView, UnityAction CallBack)
    {
        this.Open();
        cardView.transform.SetParent(CommonAnimator.transform.Find("Shuffle/Card_Type"));
        cardView.transform.localPosition = Vector3.zero;

        // Unlike removal, the trigger fires while the card is still attached, and the card is
        // released only after 0.83 s, so the upgrade clip plays over it.
        SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/upgrade(single)");
        CommonAnimator.SetTrigger("Upgrade");
        yield return new WaitForSeconds(0.83f);

        SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);
        yield return new WaitForSeconds(0.1f);
        if (CallBack != null)
        {
            CallBack.Invoke();
        }
        this.Close();
    }
    /// <summary>
    /// Parks both source cards in the two Duplicate slots in MIDDLE state and builds the fused card
    /// model at once. After the Fusion clip it adds that card to the adventure deck and spawns its
    /// view in the Shuffle slot. The callback follows about 1.55 s after the start (0.15 + 0.65 +
    /// 0.75).
    /// </summary>
    public IEnumerator IE_FusionCard(CardView cardView1, CardView cardView2,UnityAction CallBack)
    {
        this.Open();
        cardView1.transform.SetParent(CommonAnimator.transform.Find("Duplicate/Card_Type"));
        cardView1.transform.localPosition = Vector3.zero;
        cardView1.GetBattleCardModel().CardState = BattleCardState.MIDDLE;

        cardView2.transform.SetParent(CommonAnimator.transform.Find("Duplicate/Card_Copy"));
        cardView2.transform.localPosition = Vector3.zero;
        cardView2.GetBattleCardModel().CardState = BattleCardState.MIDDLE;

        BattleCardModel FusionCard = new BattleCardModel(AdventureControl.FusionCard(cardView1.GetCardModel(), cardView2.GetCardModel())
            , BattleCardState.MIDDLE, false);

        yield return new WaitForSeconds(0.15f);

        CommonPlayAnimation("Fusion"); //融合动画
        yield return new WaitForSeconds(0.65f);
        // The fused card joins the deck 0.8 s in, before the callback, so the callback can already
        // find it there.
        SingletonComponent<AdventureControl>.Instance.AddCard(FusionCard);
        CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(FusionCard, Vector3.zero, Vector3.one,
            CommonAnimator.transform.Find("Shuffle/Card_Type"));
        cardView.transform.localPosition = Vector3.zero;
        yield return new WaitForSeconds(0.75f);

        if (CallBack != null)
        {
            CallBack.Invoke();
        }
        this.Close();
    }

    /// <summary>
    /// Fires the Animator trigger of the same name. Destroy and Consume also play the remove sound,
    /// and Upgrade plays the upgrade sound with 0.4 as its extra argument. Unknown names do
    /// nothing, and Fusion here plays no sound.
    /// </summary>
    public void CommonPlayAnimation(string triggerName)
    {
        switch (triggerName)
        {
            case "Destroy":
                CommonAnimator.SetTrigger("Destroy");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/remove");
                break;
            case "Consume":

                CommonAnimator.SetTrigger("Consume");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/remove");
                break;
            case "Discard":
                CommonAnimator.SetTrigger("Discard");
                break;
            case "Addtohand":
                CommonAnimator.SetTrigger("Addtohand");
                break;
            case "Addtocard":
                CommonAnimator.SetTrigger("Addtocard");
                break;
            case "Turn":
                CommonAnimator.SetTrigger("Turn");
                break;
            case "InstantHand":
                CommonAnimator.SetTrigger("InstantHand");
                break;
            case "Transform":
                CommonAnimator.SetTrigger("Transform");
                break;
            case "Fusion":
                CommonAnimator.SetTrigger("Fusion");
                break;
            case "Duplicate":
                CommonAnimator.SetTrigger("Duplicate");
                break;
            case "Upgrade":
                CommonAnimator.SetTrigger("Upgrade");
                
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/upgrade(single)", 0.4f);
                break;
            case "Shuffle":
                CommonAnimator.SetTrigger("Shuffle");
                break;
            case "Defeat":
                CommonAnimator.SetTrigger("Defeat");
                break;
            default:
                break;
        }
    }
}
