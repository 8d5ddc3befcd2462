/*
 * Shows one event option. Awake reads its config by using the GameObject's name as the integer ID,
 * sets the icon and localized description, and adds a pay-and-confirm button only when PayDescribe
 * holds real text. Selection scales the icon and switches the button; confirming sends an
 * EventOptions event through SDKHelper, stops the button taking raycasts and passes the option to
 * the event interpreter. LateUpdate cancels the selection on presses outside cards, relics and
 * confirm buttons, and while the cannot-select flag is set it clicks the SelectComponent again
 * every 0.2 seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

    public class EventElementView : MonoBehaviour
    {
        public EventOptionConfig OptionConfig;
        //事件图标，以及选项描述
        Image eventImage;
        LocalizationListener eventText;

        TextControl ItemButtonTextControl;
        LocalizationListener buttonText;

        ItemButton itemButton;

        SelectComponent selectComponent;

        //代表必选事件已经被选择过了
        bool isCannotSelect;

        bool isSelect;

        float backTime;

        private void Awake()
        {
            selectComponent = GetComponent<SelectComponent>();

            // int.Parse throws unless the object's name is a plain integer, so the option objects
            // are named after their config ID.
            OptionConfig = EventOptionConfigDictionary.GetParam(int.Parse(gameObject.name));

            eventImage = transform.Find("Image").GetComponent<Image>();
            eventImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("eventicon", OptionConfig.ImageName);

            eventText = eventImage.transform.Find("Text").GetComponent<LocalizationListener>();
            eventText.Key = OptionConfig.Describe;

            // The lower-case comparison treats Null, NULL and null alike as having no payment, so
            // no button is made.
            if (!string.IsNullOrEmpty(OptionConfig.PayDescribe) && OptionConfig.PayDescribe.ToLower() != "null")
            {
                itemButton = SingletonComponent<PrefabManager>.Instance.GetItemButtonPrefab(new Vector3(0, -230, 0), Vector3.one, transform).AddComponent<ItemButton>();
                itemButton.GetComponent<PlaySounds>().clipName = OptionConfig.AudioClipName;

                var PreState = new ItemButtonState() { text = OptionConfig.PayDescribe, Color = Utils_Color.Yellow_Text, BackGroundImageName = string.Empty };
                // The first state shows the pay text; the second is the confirm state whose
                // ConfirmEvent calls OnConfirm.
                var BehaviorButtonState = new ItemButtonState() { text = "UI_Text_Confirm", Color = Utils_Color.Black_Text, BackGroundImageName= "Button_02", ConfirmEvent = OnConfirm };
                BehaviorButtonState.needBig = true;

                itemButton.InitItemButton(PreState, BehaviorButtonState);
            }

            // Starts unselected, so the icon is at normal scale and any button receives
            // SetActiveState(false).
            SetSelectState(false);
        }

        public void SetEnableState(bool state)
        {
            eventImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("eventicon","ChooseCard_Notavailable");
            itemButton.gameObject.SetActive(false);
            eventText.gameObject.SetActive(false);
        }

        public void SetSelectState(bool state)
        {
            isSelect = state;
            if (state)
            {
                eventImage.transform.localScale = Vector3.one * 1.1f;
            }
            else
            {
                eventImage.transform.localScale = Vector3.one;
            }

            if (itemButton != null)
            {
                itemButton.SetActiveState(state);
            }
        }

        public void SetCannotSelectState(bool state)
        {
            isCannotSelect = state;
            if (state)
            {
                SingletonComponent<AudioManager>.Instance.SoundPlay("VFX COMMONS/protect_shield (wood)", 0f);
                // A blocked option plays a sound and takes the same 1.1 scale as a selected one.
                eventImage.transform.localScale = Vector3.one * 1.1f;
            }
            else
            {
                eventImage.transform.localScale = Vector3.one;
            }
        }

        public void OnConfirm()
        {
            SDKHelper.Instance.Event("EventOptions", OptionConfig.ID.ToString());

            // Turning off raycastTarget stops the button image receiving further pointer hits
            // after the confirm.
            itemButton.GetComponent<Image>().raycastTarget = false;

            SingletonComponent<EventActionInterpreter>.Instance.InterpreterOptions(OptionConfig, AdventureData.heroData);
        }

    //点空白处就取消
    public void LateUpdate()
    {
        if (isSelect)
        {
            if (InputHelper.MouseDownOrTouchPoint())
            {
                if (InputHelper.isMouseDownOrTouchPointOnGameObject())
                {
                    PointerEventData eventData = new PointerEventData(Utils_Transform.GetEventSystem());
                    eventData.pressPosition = InputHelper.GetMouseOrTouchPoint();
                    eventData.position = InputHelper.GetMouseOrTouchPoint();

                    List<RaycastResult> results = new List<RaycastResult>();
                    Utils_Transform.GetGraphicRaycaster().Raycast(eventData, results);

                    // A press on UI keeps the selection only when the top raycast hit is tagged
                    // Card, Relics or ConfirmButton; no hit or any other tag deselects, and so
                    // does a press off UI.
                    if (results.Count == 0 || (results[0].gameObject.tag != "Card" && results[0].gameObject.tag != "Relics" && results[0].gameObject.tag != "ConfirmButton"))
                    {
                        GetComponent<SelectComponent>().OnPointerClick(null);
                    }
                }
                else
                {
                    GetComponent<SelectComponent>().OnPointerClick(null);
                }
            }
        }

        if (isCannotSelect)
        {
            // backTime counts up to 0.2 seconds, then the SelectComponent is clicked and the count
            // starts over.
            if (backTime < 0.2f)
            {
                backTime += Time.deltaTime;
            }
            else
            {
                selectComponent.OnPointerClick(null);
                backTime = 0;
            }
        }
    }
}
