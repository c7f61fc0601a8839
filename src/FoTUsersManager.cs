using UnityEngine;

using System;
using System.Runtime.InteropServices;

using Utils;

public class FoTUsersManager  {

	const Users.Picture.Size PICSIZE = Users.Picture.Size.Medium;

	public Texture2D GamerPic;
	public bool HavePic = false;

	//Online ID of current user
	public string actual_OnlineID;

	public uint currentGamepad;

	private int mActualUser = -1;
	public int actualUser
	{
		get
		{
			return mActualUser;
		}
		set
		{

			//We don´t want this one to be triggered if we had pressed back during startup. The normal flow is restored once we select our account again.

			if(mActualUser>0 && Users.UsersManager.FindUserById(mActualUser)!=null)
				Users.UsersManager.FindUserById(mActualUser).OnUserRemoved -=OnUserRemoved;

			mActualUser = value;
			if(mActualUser > 0)
			{
				Users.UsersManager.FindUserById(mActualUser).OnUserRemoved += OnUserRemoved;
				Users.UsersManager.GetGamerPictureAsync(Users.UsersManager.FindUserById(mActualUser).Index, PICSIZE, GamerPic.GetNativeTexturePtr(), OnAsyncImageLoaded);
				actual_OnlineID = Users.UsersManager.FindUserById(mActualUser).UID;
#if UNITY_XBOXONE
				TextSystems.TextSystemsManager.SetPresence(mActualUser,"NavigatingMenus");
#endif
			}
		
		}
	}

	#region singleton
	static FoTUsersManager _instance = new FoTUsersManager();
	public static FoTUsersManager Instance { get { return _instance; } }

	static FoTUsersManager()
	{
		_instance.Start();
	}

	#region native plugin
	[System.Runtime.InteropServices.DllImport("DirectXTex")]
	public static extern int InitializePlugin(int creationFlags);
	#endregion
	#endregion singleton

	private void Start()
	{
		// The plugin fills this texture with the signed-in user's picture (the medium one is 208 pixels square).
		GamerPic = new Texture2D(208, 208);
		Users.UsersManager.OnSignInComplete += OnSignInComplete;
		PlatformEvents.OnChunkInstalled += OnChunkInstalled;
		PlatformEvents.OnResuming += OnResuming;
		PlatformEvents.OnGamepadStateChange += OnGamepadStateChangeEvent;
	}

	private void OnChunkInstalled(uint value)
	{
		GameManager.Instance.ChunckInstalled(value, true);
	}

	private void OnResuming(double secondsSuspended)
	{
		if(mActualUser > 0)
		{
			GameManager.Instance.MenuManager.ShowPauseIfPossible = false;

			if(Users.UsersManager.FindUserById(mActualUser)==null)
			{
				OnUserRemoved();
			}
			else
			{
				OnGamepadStateChangeEvent(1,false);
  			}

		}
	}

	private void OnSuspending()
	{
	}




	private void ResourceAvailabilityChangedEvent(bool amConstrained)
	{
	}

	public string GamerTag()
	{
			return Users.UsersManager.FindUserById(actualUser).GameDisplayName;
	}

	public void SetActiveGamepad(uint newGamepad)
	{

		currentGamepad = newGamepad;
	}



	private void OnGamepadStateChangeEvent(uint ctrlIndex, bool isConnected)
	{
		if (ctrlIndex == currentGamepad && !isConnected && actualUser >= 0)
		{
			//The active is lost!
			this.currentGamepad = 0;
			GameManager.Instance.MenuManager.ShowControllerLost();
		}
	}
		

	public void LaunchAccountPicker()
	{
		Users.UsersManager.RequestSignIn(Users.AccountPickerOptions.None, ulong.MaxValue);
	}

	private void OnSignInComplete(int result, int id)
	{
		if (result <= 0 || id < 0)
		{
			//Show Press Start again if was unable to sign in-
			((SplashScreenWindow)GameManager.Instance.MenuManager.SplashScreenPanel).ShowStartButton();

		}
		else
		{
			actualUser = id;

			//Force the game to drop the data when signing new user.
			PlayerProgression.dataInstance = null;
			GameManager.Instance.LoadGame();


		}

	}

	private void OnUserRemoved()
	{
		GameManager.Instance.MenuManager.ShowUserLost();
		currentGamepad = 0;
		HavePic = false;
	
	}

	private void OnDisplayInfoChanged()
	{
		OnUserRemoved();
	}

	
	void OnAsyncImageLoaded(uint hresult, System.IntPtr texture, int userId)
	{
		if (actualUser == userId && (int)hresult >= 0)
		{
			HavePic = true;
		
		}
	}

}
