/*
 * Base for nested menu views. Init shares the controller, camera, click sound, service wrappers
 * and player, and the parent overload copies these from the parent and registers the child. Hiding
 * a view hides all its children. Update passes to the first enabled child instead of running the
 * view's own update.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BaseView {
	protected AdWrapper adWrapper;
	protected GameCenterWrapper gameCenterWrapper;
	protected MainController mainController;
	protected Camera guiCamera;
	protected Player player;
	
	protected AudioClip clickSound;

	private bool isEnabled = false;
	
	ArrayList childs;
	
	public BaseView()
	{
		childs = new ArrayList();
	}
	
	virtual protected void internalInit()
	{
		
	}
	
	virtual protected void internalShowView()
	{
		
	}
	
	virtual protected void internalHideView()
	{
		
	}

	virtual protected void internalUpdate()
	{
	}
	
	public bool IsEnabled()
	{
		return isEnabled;
	}

	public void Init(MainController iMainController, Camera iGUICamera, AudioClip iClickSound, 
		GameCenterWrapper iGameCenterWrapper, AdWrapper iAdWrapper, Player iPlayer)
	{
		adWrapper = iAdWrapper;
		gameCenterWrapper = iGameCenterWrapper;
		mainController = iMainController;
		guiCamera = iGUICamera;
		clickSound = iClickSound;
		player = iPlayer;
		
		internalInit();
	}
	
	public void Init(BaseView iParent)
	{
		// The parent's Init must have run first, since its fields are copied here.
		Init(iParent.mainController, iParent.guiCamera, iParent.clickSound, iParent.gameCenterWrapper, iParent.adWrapper, iParent.player);
		iParent.AddChild(this);
	}
	
	public void ShowView()
	{
		isEnabled = true;
		internalShowView();
	}
	
	public void HideView()
	{
		isEnabled = false;
		internalHideView();
		
		foreach (BaseView child in childs)
			child.HideView();
	}
	
	public void Update()
	{
		foreach (BaseView child in childs)
		{
			if (child.IsEnabled())
			{
				child.Update();
				// Only one child path updates per frame, and the parent's internalUpdate is
				// skipped while any child is enabled.
				return;
			}
		}
		
		internalUpdate();
	}

	
	protected void AddChild(BaseView iChild)
	{
		childs.Add(iChild);
	}
}
