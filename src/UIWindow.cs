using UnityEngine;

/// <summary>
/// Awake also runs in the editor, so tweens[0] must be assigned there as well.
/// </summary>
[ExecuteInEditMode]
public class UIWindow : MonoBehaviour
{
    #region Public variables
    public UITweener[] tweens;

    /// <summary>
    /// Delegate triggered at the end of each first tween's finish.
    /// </summary>
    [HideInInspector] public EventDelegate OnFinished;
    #endregion

    #region Private variables
    bool mPreviousState;
    protected bool isActive;
    bool mHide;
    #endregion

    #region Properties
    public bool IsActive
    {
        get { return isActive; }
    }

    public bool IsHide
    {
        get { return mHide; }
    }
    #endregion

    #region Lifecycle
    /// <summary>
    /// Initialize the EventDelegate.
    /// </summary>
    private void Awake()
    {
        // Only the first tween's finish triggers OnFinish, so tweens needs at least one entry.
        OnFinished = new EventDelegate(this, "OnFinish");
        tweens[0].onFinished.Add(OnFinished);
    }

    /// <summary>
    /// Set the windows hide on initialization.
    /// </summary>
    public virtual void Initialize()
    {
        NGUITools.SetActiveSelf(this.gameObject, false);
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Shows the window.
    /// If the state change activate the tweens' play method.
    /// </summary>
    public virtual void Show()
    {
        NGUITools.SetActiveSelf(this.gameObject, true);
        // The window becomes visible but stays inactive for input while a user-lost or
        // controller-lost prompt shows.
        isActive = !(GameManager.Instance.MenuManager.UserLost.gameObject.activeSelf || GameManager.Instance.MenuManager.ControlerLost.gameObject.activeSelf);
        mHide = false;

        mPreviousState = true;

        for (int i = 0; i < tweens.Length; i++)
        {
            tweens[i].Play(true);
        }
    }

    /// <summary>
    /// Hides the window.
    /// If the state change activate the tweens' play method.
    /// </summary>
    public virtual void Hide()
    {
        isActive = false;
        mHide = true;
        mPreviousState = false;
        // Reverse tweens are played only on an active object.
        if(gameObject && gameObject.activeSelf == true)
        {
            for (int i = 0; i < tweens.Length; i++)
            {
                tweens[i].Play(false);
            }
        }
    }

    /// <summary>
    /// Called when the first tween finish.
    /// </summary>
    public virtual void OnFinish()
    {
        // OnFinish fires after both showing and hiding; only a finished hide disables the object.
        if (!isActive && mHide)
        {
            Disable();
        }
    }

    /// <summary>
    /// Disable the game object.
    /// </summary>
    public virtual void Disable()
    {
        NGUITools.SetActiveSelf(this.gameObject, false);
    }

    /// <summary>
    /// Hide the window when this game object is disable.
    /// </summary>
    void OnDisable()
    {
        isActive = false;
        mHide = true;
        mPreviousState = false;

    }

    /// <summary>
    /// Activate or deactivate the window to make it show it or not.
    /// </summary>
    public virtual void ActivateUIWindow(bool value)
    {
        // Deactivating stores the current flag and reactivating restores it, so a window that was
        // inactive stays inactive. Two deactivations in a row store false.
        if (!value)
        {
            mPreviousState = isActive;
            isActive = value;
        }
        else
        {
            isActive = mPreviousState;
        }
    }
    #endregion
}
