/*
 * Shows one event screen. It logs the event start, sets the config's Enable to 0, clears
 * Utils_Reward.CanSelectCardsFalls and loads the event background. On the first show it also finds
 * its UI parts and wires them. It then picks one option set from the event and builds a selectable
 * element for each option that passes its checks. Closing the view reopens the map view.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventView : ViewBase<EventView> {
	private LocalizationListener talkInfo;
	private Button MapButton;
	private GameObject[] options;

	private HorizontalLayoutGroup OptionsPanel;

	private GameObject EventElementPrefab;
	private SelectGroup selectGroup;

	//显示事件
	public void ShowEvent(EventConfig eventConfig)
	{
		SDKHelper.Instance.Event("EventStart", eventConfig.ID.ToString());
		eventConfig.Enable = 0;
		Utils_Reward.CanSelectCardsFalls.Clear();
		SingletonComponent<BackgroundManager>.Instance.LoadBackGround_Name_Event(eventConfig.BackgroundName);

		// This block runs only on the first show, so the found parts and the map button listener
		// are kept for later events. The map button hides this view and passes Open_CheckMap a
		// callback that shows it again.
		if(!ViewBase<EventView>.isInit)
		{
			talkInfo = transform.Find("BodyPanel/Text").GetComponent<LocalizationListener>();
			MapButton = transform.Find("BodyPanel/CheckMapButton").GetComponent<Button>();
			MapButton.onClick.AddListener(()=>
			{
				Instance.gameObject.SetActive(false);
				ViewBase<MapView>.Instance.Open_CheckMap(()=>{
					Instance.gameObject.SetActive(true);
				});
			});

			EventElementPrefab = (Resources.Load("Prefab/ViewElement/EventElement") as GameObject);
			OptionsPanel = transform.Find("BodyPanel/OptionsPanel").GetComponent<HorizontalLayoutGroup>();

			// Checking for null first stops a second SelectGroup being added to the same object.
			if(selectGroup==null)
				selectGroup=gameObject.AddComponent<SelectGroup>();
			
		}
		// Open runs after the setup block, so talkInfo, selectGroup and OptionsPanel are set
		// before the lines below use them.
		Open();

		talkInfo.Key = eventConfig.Describe;
		selectGroup.InitCompent(1,1,null,null);
		//加载选择项
		Utils_Transform.DeleteAllChild(OptionsPanel.transform);
		// chances[i] holds the chance of RandomEventOptions[i], so the index that MathfOne returns
		// picks the matching option set.
		int[] chances = new int[eventConfig.RandomEventOptions.Length];
		for (int i = 0; i < eventConfig.RandomEventOptions.Length; i++)
		{
			chances[i] = eventConfig.RandomEventOptions[i].chance;
		}
		RandomEventOptions randomEventOption = eventConfig.RandomEventOptions[Utils_Mathf.MathfOne(chances)];
		options = new GameObject[randomEventOption.EventOptionsID.Length];
		for (int i = 0; i < options.Length; i++)
		{
			EventOptionConfig optionConfig = EventOptionConfigDictionary.GetParam (randomEventOption.EventOptionsID [i]);
			options [i] = Instantiate (EventElementPrefab, OptionsPanel.transform);
			options[i].transform.localScale = Vector3.one;
			options[i].name=randomEventOption.EventOptionsID [i].ToString();
			// Each option ends in one of four states. If EnableDetermine fails it is hidden and
			// gets no select parts. If Determine passes it can be selected. If Determine fails and
			// EnableState is 1, it is shown as disabled and selecting it runs
			// SetCannotSelectState. Otherwise it is hidden.
			bool isEnable = DetermineInterPreter.InterPreter (optionConfig.EnableDetermine, AdventureData.heroData, AdventureData.heroData, null, null, null);
			if (!isEnable) 
			{
				options [i].SetActive (false);
			}
			else
			{				
				bool isSelect = DetermineInterPreter.InterPreter (optionConfig.Determine, AdventureData.heroData, AdventureData.heroData, null, null, null);
				var selectComponent = options[i].AddComponent<SelectComponent>();
				var viewComponent = options[i].AddComponent<EventElementView>();
				viewComponent.OptionConfig=optionConfig;
				// The element joins the group before the select check, so an option hidden in the
				// last branch is still in selectGroup.
				selectGroup.AddElement(selectComponent);
				if (isSelect) 
				{
					selectComponent.OnSelected=viewComponent.SetSelectState;
				} 
				else 
				{
					if(optionConfig.EnableState==1)
					{
						//   不能选择
						viewComponent.SetEnableState(false);
						selectComponent.OnSelected=viewComponent.SetCannotSelectState;
					}
					else
					{
						options[i].SetActive(false);
					}
				}			
			}
		}
	}

	public static void ClearOption()
	{
		// OptionsPanel is only set during the first ShowEvent, so this static call does nothing
		// until then.
		if(isInit==true)
		{
			Utils_Transform.DeleteAllChild(ViewBase<EventView>.Instance.OptionsPanel.transform);
		}
	}

	public override void Refresh()
	{		
		ViewBase<HeroStateView>.Instance.ShowHeroState ("UI_Text_Event");
		base.Refresh();
	}

	public override void Close()
	{
		ViewBase<MapView>.Instance.Open();
		base.Close();
	}
}
