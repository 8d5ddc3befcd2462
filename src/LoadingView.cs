/*
 * Shows a loading screen with a progress slider while game data and asset bundles are loaded.
 * LoadingBattle collects bundle names from the hand's card sprites and the world's load reference.
 * Its coroutine then loads the forced bundles one at a time, starts the async ones, and waits for
 * two of them. Finally it runs the callback, sets Global.loadingFinish and closes. LoadingHome
 * only steps the slider twice and does not close the view.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

///<summary>
///view is attach on the Canvas
///<para>LoadingView : attach on Canvas/LoadingView</para>
///</summary>
public class LoadingView : ViewBase<LoadingView> {
	UnityAction CallBack;
	Image LoadBackImage;
	Slider LoadingSlider;

	public List<string> allABName;

	public override void Open(UnityAction OnInit = null)
	{
		// Every Open first stops any pending async loads and resets the slider.
		SingletonComponent<AssetbundleLoader>.Instance.StopAllAsync();
		LoadBackImage = transform.Find("Image").GetComponent<Image>();
		LoadingSlider = transform.Find("Slider").GetComponent<Slider>();
		LoadingSlider.maxValue = 100f;
		LoadingSlider.value = 0;

		LoadBackImage.sprite = AssetbundleLoader.Instance.LoadSprite("Backgrounds_Images", "Chapter" + Global.World + "_Image");

		base.Open(OnInit);
	}

	public void LoadingHome()
	{
		Open();

		LoadingSlider.maxValue = 2;
		LoadingSlider.value = 0;

		StartCoroutine(IE_LoadingHome());
	}

	public IEnumerator IE_LoadingHome()
	{
		yield return new WaitForSeconds(0.1f);

		LoadingSlider.value = 1f;

		yield return new WaitForSeconds(0.1f);

		LoadingSlider.value = 2f;
	}

	public void LoadingBattle(int world, List<BattleCardModel> allHandCards, UnityAction CallBack)
	{
		this.CallBack = CallBack;
		Open();

		string[] allSprites = new string[allHandCards.Count];
		for (int x = 0; x < allSprites.Length; x++)
		{
			allSprites[x] = allHandCards[x].Card.CardSprite;
		}

		// The forced list starts from the packages holding the hand's card sprites. ForceLoad
		// entries are added only if they are absent, so no bundle is loaded twice.
		List<string> forcesLoadAssets = Singleton<SpriteDirectory>.Instance.GetImagesPackageNames(allSprites);

		LoadReference loadReference = LoadReferenceDictionary.GetParam(world);
		for (int x = 0; x < loadReference.ForceLoad.Length; x++)
		{
			if (!forcesLoadAssets.Contains(loadReference.ForceLoad[x]))
				forcesLoadAssets.Add(loadReference.ForceLoad[x]);
		}

		List<string> asyncLoadAssets = new List<string>(loadReference.AsyncLoad);

		StartCoroutine(IE_LoadingBattle(forcesLoadAssets, asyncLoadAssets, CallBack));
	}

	public IEnumerator IE_LoadingBattle(List<string> forcesLoadAssets, List<string> asyncLoadAssets, UnityAction CallBack)
	{
		// The two extra steps cover the enemy dictionary and the effect preload. With three forced
		// bundles, the maximum is 5.
		LoadingSlider.maxValue = forcesLoadAssets.Count + 2;
		LoadingSlider.value = 0;

		EnemyDictionary.GetParamAll();

		LoadingSlider.value++;

		yield return new WaitForSeconds(0.1f);

		EffectManager.PreLoadAllVfxPrefab();

		LoadingSlider.value++;

		yield return new WaitForSeconds(0.1f);

		for (int x = 0; x < forcesLoadAssets.Count; x++)
		{
			SingletonComponent<AssetbundleLoader>.Instance.LoadAsset(forcesLoadAssets[x], false);

			LoadingSlider.value++;
			yield return new WaitForSeconds(0.1f);
		}

		for (int x = 0; x < asyncLoadAssets.Count; x++)
		{
			SingletonComponent<AssetbundleLoader>.Instance.LoadAsset(asyncLoadAssets[x], true);
		}

		// Only the "cards0" and "icons" bundles are waited on, so other async bundles may still be
		// loading when the callback runs.
		while (!SingletonComponent<AssetbundleLoader>.Instance.AsyncCheck("cards0"))
		{
			yield return new WaitForSeconds(0.1f);
		}

		while (!SingletonComponent<AssetbundleLoader>.Instance.AsyncCheck("icons"))
		{
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(0.33f);

		if (CallBack != null)
		{
			CallBack();
		}
			
		// The flag is set after the callback, so HeroStateView.StaticRefresh calls made during the
		// callback do nothing.
		Global.loadingFinish = true;
		Close();
	}

}
