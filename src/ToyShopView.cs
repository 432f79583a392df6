/*
 * Runs the toy shop screen: a horizontal slider of toys picked by dragging or tapping, a rotating
 * showcase of the selected toy, a buy button, and a candy counter that a rewarded video can top
 * up. internalInit reorders the item array by slot and links each entry to its scene nodes.
 * internalShowView resets the drag state and forces the showcase animation to match the current
 * toy; internalUpdate then runs each frame, handling taps, purchases and ad requests before
 * UpdateCandy, UpdateItems and UpdateSlider refresh the visuals. SelectItem is the only code that
 * changes the selected index, and it picks one of three showcase animations that the purchase
 * check later tests. Candy is stored in ToyBomberSettings; candiesOwned only holds the animated
 * figure that OnGUI draws.
 */
using UnityEngine;
using System;

[Serializable]
public class ToyShopView : BaseView {
	/// <summary>
	/// Limits for the slider's local x. Each toy sits 25 units apart, so 410 reaches index 16 when
	/// the slider is released.
	/// </summary>
	private const float kMinSliderPosition = -5.0f;
	private const float kMaxSliderPosition = 410.0f;
	private const float kCameraSpeed = 5000.0f;
	
	//#region Unity fields
	public GameObject gui;
	public GameObject backgroundGUI;
	public Camera shopBackgroundCamera;
	public Renderer closeButton;
	public Renderer buyButton;
	public Renderer buyButtonFlash;
	public Transform buyButtonFlashNode;
	public Renderer candiesOwnedCollider;
	public Renderer getCoinsButton;
	public Transform itemSlider;
	public AudioClip toyPurchaseSound;
	public AudioClip toyScrollSound;
	public AudioClip notEnoughCoinsSound;
	public Light light;
	public LabelViewSkinned candiesOwnedLabel;
	public LabelViewSkinned itemPriceLabel;
	public Shader vertexColorNoFogShader;
	
	/// <summary>
	/// Displayed candy count, kept as a float so UpdateCandy can ease it toward the stored value;
	/// OnGUI rounds it for the label.
	/// </summary>
	private float candiesOwned;
	
    [Serializable]
	public class ToyShopItem {
		public string name;
		public int price;
		public GameObject prefab;
		public int slot;
	    [NonSerialized] public Renderer highlight;
	    [NonSerialized] public GameObject checkbox;
	    [NonSerialized] public Transform sliderNode;
	    [NonSerialized] public Transform showcaseNode;
	    [NonSerialized] public Renderer sliderButton;
	    [NonSerialized] public GameObject banner;
	}
	
	/**
	 * State
	 */
	private float dragStartPosition;
	private float dragStartSliderPosition;
	/// <summary>
	/// Index into items after PopulateItems has sorted them by slot; it is changed only through
	/// SelectItem.
	/// </summary>
	private int selectedItem;
	/// <summary>
	/// True only while a press has moved more than 5 units. Tap handlers check it so that releasing
	/// a drag does not count as a tap.
	/// </summary>
	private bool isDraging = false;
	
	private bool isSliderEnabled = false;
    [NonSerialized] public string purchaseProductIdentifier;
	
	public ToyShopItem[] items;

	//#region BaseView impl.
	protected override void internalInit() {
		// The Chartboost reward event and the Unity Ads callback both credit candy through
		// completeRewardedVideo.
		Prime31.Chartboost.didCompleteRewardedVideoEvent += completeRewardedVideo;
		PopulateItems();
	}

	protected override void internalShowView() {
		gui.SetActive(true);
		backgroundGUI.SetActive(true);
		light.gameObject.SetActive(true);
		isDraging = false;
		isSliderEnabled = false;
		
		// Mixing transforms limit each clip to its own subtree, so the layer-1 spin on ItemRotate
		// can play at the same time as the button-background clips.
		backgroundGUI.GetComponent<Animation>()["spin"].AddMixingTransform(backgroundGUI.transform.FindChild("ItemShowcase/ItemRotate"));
		backgroundGUI.GetComponent<Animation>()["itemBought"].AddMixingTransform(backgroundGUI.transform.FindChild("ItemShowcase/ButtonBackground"));
		backgroundGUI.GetComponent<Animation>()["itemNotBought"].AddMixingTransform(backgroundGUI.transform.FindChild("ItemShowcase/ButtonBackground"));
		backgroundGUI.GetComponent<Animation>()["buy"].AddMixingTransform(backgroundGUI.transform.FindChild("ItemShowcase/ButtonBackground"));
		backgroundGUI.GetComponent<Animation>().Play("spin");
		backgroundGUI.GetComponent<Animation>()["spin"].layer = 1;
		// Forced so the bought, affordable or not-affordable animation matches the current candy,
		// without the scroll sound.
		SelectItem(selectedItem, true);
		UpdateItems();
		getCoinsButton.gameObject.SetActive(adWrapper.IsRewardedVideoReady());
		candiesOwned = ToyBomberSettings.GetCandy();
	}
	
	protected override void internalHideView() {
		gui.SetActive(false);
		backgroundGUI.SetActive(false);
		light.gameObject.SetActive(false);
	}
	
	protected override void internalUpdate() {
        // Two rays: the GUI camera covers the slider, close, coin and banner controls, and the
        // background camera covers the showcase and buy button.
        Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
		Ray backgroundRay = shopBackgroundCamera.ScreenPointToRay(Input.mousePosition);
		
		getCoinsButton.gameObject.SetActive(adWrapper.IsRewardedVideoReady());
        // A click on the close button or the Escape key leaves for the main menu and skips the
        // rest of the frame.
        if(Input.GetMouseButtonDown(0) && closeButton.bounds.IntersectRay(ray) || Input.GetKeyDown(KeyCode.Escape))
        {
        	SharedFunctions.LogFlurryEvent("ToyShop_MainMenuClick");
			SharedFunctions.PlayOneShot(mainController.GetComponent<AudioSource>(), clickSound , 1);
			
        	mainController.EnterState(MainController.State.MainMenu);
        	return;
        }
		
		if(Input.GetMouseButtonDown(0))
		{
			if(candiesOwnedCollider.bounds.IntersectRay(ray)) {
				SharedFunctions.LogFlurryEvent("ToyShop_CoinsOwnedClick");
			}
		}
		
		if(Input.GetMouseButtonDown(0))
		{
			if(candiesOwnedCollider.bounds.IntersectRay(ray)) {
				SharedFunctions.LogFlurryEvent("ToyShop_CandiesOwnedClick");
			}
		}
		
		// Taps act on mouse release, and only when no drag happened.
		if (Input.GetMouseButtonUp(0) && !isDraging)
		{
			if (buyButton.bounds.IntersectRay(backgroundRay) && ToyBomberSettings.IsToyUnlocked(items[selectedItem].name))
			{
				SharedFunctions.LogFlurryEvent("ToyShop_BuyToyClick_AlreadyBought", "ToyName", items[selectedItem].name);
			}
		}
	
		if (Input.GetMouseButtonUp(0) && !isDraging) {
			foreach(Renderer r in items[selectedItem].showcaseNode.GetComponentsInChildren(typeof (Renderer)))
			{
				if (r.bounds.IntersectRay(backgroundRay)) {
					SharedFunctions.LogFlurryEvent("ToyShop_OnToyClick", "ItemName", items[selectedItem].name);
					break;
				}
			}
        }
				
		if (Input.GetMouseButtonUp(0) && !isDraging)
		{
			// A purchase needs the itemEnoughCoins clip to be playing, which SelectItem starts
			// only for a locked toy the player can afford. Candy and lock state are checked again
			// here.
			if (buyButton.bounds.IntersectRay(backgroundRay) && backgroundGUI.GetComponent<Animation>().IsPlaying("itemEnoughCoins") && !ToyBomberSettings.IsToyUnlocked(items[selectedItem].name) && ToyBomberSettings.GetCandy() >= items[selectedItem].price)
			{
				SharedFunctions.LogFlurryEvent("ToyShop_BuyToy", "ToyName", items[selectedItem].name, "ToyPrice", items[selectedItem].price.ToString());
			
				// Unlocking first and then swapping to the buy animation means later frames see
				// the toy as owned.
				ToyBomberSettings.SetToyUnlocked(items[selectedItem].name, true);
				backgroundGUI.GetComponent<Animation>().Play("buy");

				ToyBomberSettings.SetCandy(ToyBomberSettings.GetCandy() - items[selectedItem].price);
				
				SharedFunctions.PlayOneShot(mainController.GetComponent<AudioSource>(), toyPurchaseSound, 1);
			
				// the player has spend his tutorial coins -- start countdown for the next giftbox
				if(ToyBomberSettings.IsCoinsTutorialEnabled())
				{
					ToyBomberSettings.SetCoinsTutorialEnabled(false);
					MainController.UpdateLastGiftTime();
				}
			}
			
		}
		
		if (Input.GetMouseButtonUp(0) && !isDraging)
		{
			// Tapping buy on a locked toy the player cannot afford plays a refusal sound and turns
			// the price red; the fade back to white further down undoes the red over the next
			// frames.
			if (buyButton.bounds.IntersectRay(backgroundRay) && !ToyBomberSettings.IsToyUnlocked(items[selectedItem].name) && ToyBomberSettings.GetCandy() < items[selectedItem].price)
			{
				SharedFunctions.PlayOneShot(mainController.GetComponent<AudioSource>(), notEnoughCoinsSound, 1);

				itemPriceLabel.skin.label.normal.textColor = Color.red;
			}
		}
		
		// Tapping either the coin button or the candy counter starts a rewarded video, but only
		// when one is ready.
		if (adWrapper.IsRewardedVideoReady() && Input.GetMouseButtonUp(0) && !isDraging) {
			if (getCoinsButton.bounds.IntersectRay(ray) || candiesOwnedCollider.bounds.IntersectRay(ray)) {
				SharedFunctions.LogFlurryEvent("ToyShop_ShowVideoAd");
				var options = new UnityEngine.Advertisements.ShowOptions();
				options.resultCallback = AdCallbackhanler;
				adWrapper.ShowRewardedVideo (options);
			}
		}
		
		// Slides the buy button texture from -0.5 (no candy) to 0 (affordable) in proportion to
		// candy over price. With 50 candy and price 100: (0.5 - 1) * 0.5 = -0.25, which the clamp
		// keeps in range, and Lerp eases toward it.
		buyButton.material.mainTextureOffset = new Vector2(Mathf.Lerp(buyButton.material.mainTextureOffset.x, Mathf.Clamp(((float)ToyBomberSettings.GetCandy()/items[selectedItem].price-1)*0.5f, -0.5f, 0), Time.deltaTime*6), 0);
		
		buyButtonFlash.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(-buyButtonFlashNode.localPosition.x, 0);
		buyButtonFlash.GetComponent<Renderer>().enabled = backgroundGUI.GetComponent<Animation>().IsPlaying("itemEnoughCoins");

		itemPriceLabel.skin.label.normal.textColor = Color.Lerp(itemPriceLabel.skin.label.normal.textColor, Color.white, Time.deltaTime*8);
		
		UpdateCandy();
		UpdateItems();
		UpdateSlider();
	}
	
	/// <summary>
	/// Drops at once when candy is spent, and counts up smoothly when candy is gained. Example:
	/// showing 100 with 350 stored and deltaTime 0.016 gives 100 + 250 * 0.032 = 108.
	/// </summary>
	private void UpdateCandy() {
		if (candiesOwned > ToyBomberSettings.GetCandy()) {
			candiesOwned = ToyBomberSettings.GetCandy();
		}
		
		if (candiesOwned < ToyBomberSettings.GetCandy()) {
			candiesOwned = Mathf.Lerp(candiesOwned, ToyBomberSettings.GetCandy(), Time.deltaTime * 2f);
			// Snaps to the stored value once the eased count is within one of it.
			if (candiesOwned + 1 >= ToyBomberSettings.GetCandy()) {
				candiesOwned = ToyBomberSettings.GetCandy();
			}
		}
	}
	//#endregion

	//#region Private methods
	private void UpdateSlider() { 
		Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit result;
		// The hit point's x is the finger position used both for drag start and for movement.
		Physics.Raycast(ray, out result);

		if(Input.GetMouseButtonDown(0))
		{
			dragStartPosition = result.point.x;
			dragStartSliderPosition = itemSlider.localPosition.x;
			isSliderEnabled = true; // Required due to GUI conflict
		}
		
		if(Input.GetMouseButton(0) && !isDraging && isSliderEnabled) 
		{
			// A 5-unit movement threshold separates a drag from a tap.
			if (Mathf.Abs(dragStartPosition - result.point.x) > 5) 
			{
				isDraging = true;
				
				SharedFunctions.LogFlurryEvent("ToyShop_OnSliderDrag");
			}
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			isDraging = false;
		}
		
		if (isDraging)
		{
			float tmpScreenFactor = SharedFunctions.IsIPAD() ? 1.1f : 1.0f;
			// The slider follows the finger from its start position; on iPad the offset is scaled
			// by 1.1.
			itemSlider.localPosition = new Vector3(dragStartSliderPosition - (dragStartPosition - result.point.x) * tmpScreenFactor, itemSlider.localPosition.y, itemSlider.localPosition.z);
			// Slider x divided by 25 gives the nearest toy: x = 60 rounds 2.4 to index 2, clamped
			// to the item range.
			SelectItem(Mathf.Clamp(Mathf.RoundToInt(itemSlider.localPosition.x / 25), 0, items.Length - 1), false);
		}
		
		
		if (isDraging == false)
		{
			// When released, the slider eases toward the selected toy's slot at selectedItem * 25.
			itemSlider.localPosition = new Vector3(Mathf.Lerp(itemSlider.localPosition.x, selectedItem * 25, Time.deltaTime * 10), itemSlider.localPosition.y, itemSlider.localPosition.z);;
		}
		
		itemSlider.localPosition = new Vector3(Mathf.Clamp(itemSlider.localPosition.x, kMinSliderPosition, kMaxSliderPosition), itemSlider.localPosition.y, itemSlider.localPosition.z);
	}
	
	public void OnGUI() {
		candiesOwnedLabel.OnGUI(guiCamera, Mathf.RoundToInt(candiesOwned).ToString());
		// The price shows only for toys not yet bought; it is hidden while itemBought plays.
		if (backgroundGUI.GetComponent<Animation>().IsPlaying("itemNotBought") || backgroundGUI.GetComponent<Animation>().IsPlaying("itemEnoughCoins")) {
			itemPriceLabel.OnGUI(shopBackgroundCamera, items[selectedItem].price.ToString());
		}
	}
	
	/// <summary>
	/// Counts the locked toys that the current candy could buy.
	/// </summary>
	public int GetNumberOfItemsAvailableToBuy()
	{
		int result = 0;
		foreach(ToyShopItem item in items)
		{
			if(!ToyBomberSettings.IsToyUnlocked(item.name) && ToyBomberSettings.GetCandy() >= item.price)
			{
				result++;
			}
		}
		return result;
	}

	private void PopulateItems() {
		// Puts each item at the index given by its slot. Slots must be distinct and lie between 0
		// and Length-1: one out of range throws, and a duplicate leaves a null entry.
		ToyShopItem[] newItems = new ToyShopItem[items.Length];
		for (int i = 0; i < items.Length; i++) {
			newItems[items[i].slot] = items[i];
		}
		items = newItems;
		for (int i = 0; i < items.Length; i++) {
			items[i].highlight = itemSlider.FindChild("Highlight" + items[i].name).GetComponent<Renderer>();
			items[i].checkbox = itemSlider.FindChild("Checkbox" + items[i].name).gameObject;
			items[i].sliderNode = itemSlider.FindChild("SliderNode" + items[i].name);
			items[i].showcaseNode = backgroundGUI.transform.FindChild("ItemShowcase/ItemRotate/Node" + items[i].name);
			items[i].sliderButton = itemSlider.FindChild("Button" + items[i].name).GetComponent<Renderer>();
			
			// A banner is optional; items without one keep banner null, and UpdateItems checks for
			// that.
			if (gui.transform.FindChild("NodeCenterLeft/Banner" + items[i].name) != null) {
				items[i].banner = gui.transform.FindChild("NodeCenterLeft/Banner" + items[i].name).gameObject;
			}
			
			// Each toy is placed twice: a still copy on the GUI-layer slider and a copy in the
			// background showcase.
			GameObject attachedPrefab = SharedFunctions.AttachPrefab(items[i].sliderNode, items[i].prefab);
			SharedFunctions.SetLayer(attachedPrefab, LayerMask.NameToLayer("GUI"));
			attachedPrefab.GetComponent<Animation>().playAutomatically = false;
			
			attachedPrefab = SharedFunctions.AttachPrefab(items[i].showcaseNode, items[i].prefab);
			SharedFunctions.SetLayer(attachedPrefab, LayerMask.NameToLayer("ToyShopBackground"));
			
			if (attachedPrefab.GetComponent<Animation>() != null) {
				// Showcase copies keep animating only when their default clip is named idle.
				if (attachedPrefab.GetComponent<Animation>().clip == null || attachedPrefab.GetComponent<Animation>().clip.name != "idle") {
					attachedPrefab.GetComponent<Animation>().Stop();
					attachedPrefab.GetComponent<Animation>().playAutomatically = false;
				}
			}
		}

		// Swaps the two vertex-color shaders for the no-fog one on both the slider and the
		// showcase renderers.
		foreach(Renderer r in itemSlider.GetComponentsInChildren<Renderer>()) {
			if (r.material.shader.name == "Custom/Mobile-Diffuse-VertexColor" || r.material.shader.name == "Custom/Mobile-Diffuse-VertexColor-Fast") {
				r.material.shader = vertexColorNoFogShader;
			}
		}
		
		foreach(Renderer r in backgroundGUI.GetComponentsInChildren<Renderer>()) {
			if (r.material.shader.name == "Custom/Mobile-Diffuse-VertexColor" || r.material.shader.name == "Custom/Mobile-Diffuse-VertexColor-Fast") {
				r.material.shader = vertexColorNoFogShader;
			}
		}
	}
	
	private void UpdateItems() {
        Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
		for (int i = 0; i < items.Length; i++) {
			// Tints each highlight from blue-grey to white by its horizontal distance from the GUI
			// root, divided by 20; at 20 units or more it is fully white.
			items[i].highlight.material.color = Color.Lerp(new Color(98.0f/255.0f, 137.0f/255.0f, 176.0f/255.0f), Color.white, (Mathf.Abs(-gui.transform.position.x + items[i].highlight.transform.position.x))/20);
			items[i].checkbox.SetActive(ToyBomberSettings.IsToyUnlocked(items[i].name));
			if (Input.GetMouseButtonUp(0) && !isDraging && isSliderEnabled) {
				if (items[i].sliderButton.bounds.IntersectRay(ray)) {
					SelectItem(i, false);
					SharedFunctions.LogFlurryEvent("ToyShop_OnSliderClick");
				}
			}
			if (items[i].banner != null) {
				items[i].banner.SetActive(i == selectedItem);
			}
			// Only the selected toy's showcase node stays active.
			items[i].showcaseNode.gameObject.SetActive(i == selectedItem);
			
			if (Input.GetMouseButtonUp(0) && !isDraging && items[i].banner != null)
			{
				if (items[i].banner.GetComponent<Renderer>().bounds.IntersectRay(ray))
				{
					SharedFunctions.LogFlurryEvent("ToyShop_OnBannerClick", "ItemName", items[i].name);
				}
			}
		}
	}
	
	private void SelectItem(int iSelectedItem, bool iForceUpdate) {
		// Reselecting the same index does nothing unless forced; forced calls replay the animation
		// and skip the scroll sound.
		if (selectedItem == iSelectedItem && iForceUpdate == false) {
			return;
		}
		
		if (iForceUpdate == false) {
			SharedFunctions.PlayOneShot(mainController.GetComponent<AudioSource>(), toyScrollSound, 1); 
		}
		
		selectedItem = iSelectedItem;
		bool isItemBought = ToyBomberSettings.IsToyUnlocked(items[selectedItem].name);
		if (isItemBought) {
			backgroundGUI.GetComponent<Animation>().Play("itemBought");
		} else if (ToyBomberSettings.GetCandy() >= items[selectedItem].price) {
			backgroundGUI.GetComponent<Animation>().Play("itemEnoughCoins");
		} else {
			backgroundGUI.GetComponent<Animation>().Play("itemNotBought");
		}
		
		// Snaps the buy button texture to its end state; the Lerp in internalUpdate smooths it
		// from there.
		buyButton.material.mainTextureOffset = ToyBomberSettings.GetCandy() >= items[selectedItem].price ? Vector2.zero : new Vector2(-0.5f, 0);
	}
	
	/// <summary>
	/// Adds the reward to stored candy, then re-runs SelectItem so a toy that just became
	/// affordable switches to itemEnoughCoins.
	/// </summary>
	private void completeRewardedVideo(int reward) {
		ToyBomberSettings.SetCandy(ToyBomberSettings.GetCandy() + reward);
		SharedFunctions.PlayOneShot(mainController.GetComponent<AudioSource>(), toyPurchaseSound, 1);
		SelectItem(selectedItem, true);
	}

	private void AdCallbackhanler (UnityEngine.Advertisements.ShowResult result) {
			if (result == UnityEngine.Advertisements.ShowResult.Finished) {
				// A fixed 250 candy is granted only when the video finished.
				completeRewardedVideo(250);
			}

			// After any result, asks Chartboost to cache a rewarded video for the "None" location
			// if none is cached.
			if (!Prime31.Chartboost.hasCachedRewardedVideo("None")) {
				Prime31.Chartboost.cacheRewardedVideo("None");
			}
		}
	//#endregion
}
