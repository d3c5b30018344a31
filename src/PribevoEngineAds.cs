/*
 * Runs a MonoBehaviour that sets up banner, interstitial and rewarded-video ad providers from
 * inspector settings and picks which one to show. Awake loads the saved provider order from
 * PlayerPrefs and marks each provider that appears in the order arrays as enabled. Start creates
 * and initializes only those providers, and Update then polls them on a timer and handles
 * automatic interstitials. Each show request walks the order array, uses the first provider that
 * reports ready, moves it to the end and saves the new order, so providers take turns across
 * sessions. StartAppProvider wraps the StartApp SDK, keeping its ready flag and last position in
 * static fields that its listener callbacks update.
 */
using UnityEngine;

public class PribevoEngineAds : MonoBehaviour {

	/// <summary>
	/// Set only by QuitApp. While true, ShowInterstitial skips Admob and UnityAds and quits at once
	/// if nothing is shown, and the StartApp listeners quit when the ad is hidden or clicked.
	/// </summary>
	public static bool IsQuitting;
	/// <summary>
	/// Within this class it is only set to Showing when a video starts or to Failed when none can
	/// play. ShowVideoReward refuses to start while it holds Showing.
	/// </summary>
	public static VideoRewardResult VideoRewardStatus;
    /// <summary>
    /// Compared in LoadPrefs with the saved version. A saved value lower than this discards the
    /// stored order in favour of the inspector order.
    /// </summary>
    public int versionNumber;

	[Header("----- Banner Settings -----")]
	public bool initBannerSystem = false;
	public string bannerAdmobID;
	public string bannerFacebookID;
	public BannerProvider bannerProviderSelected;

	[Header("----- Interstitial Settings -----")]
	public bool initInterstitialSystem = false;
	public string interstitialAdmobID;
	public string interstitialUnityAdsID;
	public string interstitialFacebookID;
	/// <summary>
	/// Interval in seconds between provider refresh calls in Update. The private flag below
	/// accumulates frame time up to this value.
	/// </summary>
	public float secondsToCheckInterstitialProviders = 30f;
	private float secondsToCheckInterstitialProvidersFlag;
	/// <summary>
	/// Serves as both the fallback order and the enabled set. Only providers listed here are
	/// initialized or polled, and the array is rotated after every successful show.
	/// </summary>
	public InterstitialProvider[] interstitialProviderOrder = new InterstitialProvider[4];
	/// <summary>
	/// While true, Update tries to show an interstitial on every frame. It is cleared after a
	/// successful show or by CancelPendingInterstitial.
	/// </summary>
	public bool showInterstitialOnStart = false;
	public bool showInterstitialOnExit = false;
    public bool showInterstitialOnEmptyOfferWall = false;

	private bool isInterstitialAdmobEnable = false;
	private bool isInterstitialStartAppEnable = false;
	private bool isInterstitialUnityAdsEnable = false;
	private bool isInterstitialFbAudienceNetworkEnable = false;
	private bool isInterstitialAppLovinEnable = false;
    public bool IsInterstitialAppLovinEnable { get { return isInterstitialAppLovinEnable;} }

    private bool interstitialsInitialized;

	[Header("----- Video Reward Settings -----")]
	public bool initVideoRewardSystem = false;
	/// <summary>
	/// Per-provider cap on rewarded videos for this component instance. Each provider has its own
	/// counter below.
	/// </summary>
	public int videoRewardLimitation = 5;
	public float secondsToCheckVideoRewardProviders = 60f;
	private float secondsToCheckVideoRewardProvidersFlag;
	public VideoRewardProvider[] videoRewardProviderOrder = new VideoRewardProvider[2];
	private bool isVideoRewardUnityAdsEnable = false;
	private bool isVideoRewardAppLovinEnable = false;
    public bool IsVideoRewardAppLovinEnable { get { return isVideoRewardAppLovinEnable; } }
    
    private int videoRewardLimitationUnity = 0;
	private int videoRewardLimitationAppLovin = 0;

    private bool videoRewardsInitialized;

	private AdmobProvider admobProvider;
	private UnityAdsProvider unityAdsProvider;
	private FacebookProvider facebookProvider;
	private AppLovinProvider appLovinProvider;
	private StartAppProvider startappProvider;
    private PribevoEngineAnalytics pribevoEngineAnalytics;
	
	/// <summary>
	/// LoadPrefs has to run before the availability checks, because those read the order arrays it
	/// may overwrite. Both run in Awake so the flags are ready when Start initializes providers.
	/// </summary>
	private void Awake(){
        pribevoEngineAnalytics = this.gameObject.GetComponent<PribevoEngineAnalytics>();

		PribevoEngine.PostDebug("Initializing ADS system");
		//Check PlayerPrefs
		LoadPrefs ();

        //providers availability
        if (initInterstitialSystem) {
			CheckInterstitialProvidersAvailable();
		}
		if (initVideoRewardSystem) {
			CheckVideoRewardProvidersAvailable();
		}
	}
	
	/// <summary>
	/// Banner setup runs first so that interstitial setup can reuse an Admob or Facebook object the
	/// banner has already created.
	/// </summary>
	private void Start(){
		//Start banner
		if (initBannerSystem)
			InitializeBannerProvider ();
		//Start Interstitial
		if (initInterstitialSystem)
			InitializeInterstitialProviders ();

		//Start Video Reward
		if (initVideoRewardSystem)
			InitializeVideoRewardsProviders ();
	}
	
	private void Update() {
        // The initialized flag keeps Update from calling providers that Start has not yet created.
        if (initInterstitialSystem && interstitialsInitialized) {
			//Checking providers repeatedly
			secondsToCheckInterstitialProvidersFlag += Time.deltaTime;
			// At 60 fps with a 30 s interval, about 0.0167 is added per frame, so the check fires
			// after roughly 1800 frames. Resetting to 0 drops the overshoot.
			if (secondsToCheckInterstitialProvidersFlag >= secondsToCheckInterstitialProviders) {
				secondsToCheckInterstitialProvidersFlag = 0;
				CheckInterstitialProvidersRoutine ();
			}
			//Flow Management
			if (showInterstitialOnStart) {
				// This is retried every frame until a provider is ready. Each frame without one
				// only logs a debug message.
				ShowInterstitial (AnalyticsAdPosition.Start);
			} else {
				if (showInterstitialOnEmptyOfferWall) {
					// Both flags are cleared before showing, so one offer-wall close produces a
					// single attempt even when no ad is ready.
					if (MoreGamesRetriever.ClosedWithListEmpty || MoreGamesRetriever.ClosedWithError) {
						MoreGamesRetriever.ClosedWithListEmpty = false;
						MoreGamesRetriever.ClosedWithError = false;
						ShowInterstitial (AnalyticsAdPosition.Offerwall);
					}
				}
			}
		}

        if (initVideoRewardSystem && videoRewardsInitialized)
        {
            //Checking providers repeatedly
            secondsToCheckVideoRewardProvidersFlag += Time.deltaTime;
            if (secondsToCheckVideoRewardProvidersFlag >= secondsToCheckVideoRewardProviders) {
                secondsToCheckVideoRewardProvidersFlag = 0;
                CheckVideoRewardProvidersRoutine();
            }
        }
    }
	
	/// <summary>
	/// Only the Admob and Facebook objects get destroy calls here.
	/// </summary>
	private void OnDestroy() {
		if (admobProvider != null) {
			admobProvider.DestroyBanner ();
			admobProvider.DestroyInterstitial ();
		}
		if (facebookProvider != null) {
			facebookProvider.DestroyBanner ();
			facebookProvider.DestroyInterstitial ();
		}
	}

    #region PUBLIC METHODS
	/// <summary>
	/// The position ID is passed on only to Admob. Any selected provider other than the two cases
	/// does nothing.
	/// </summary>
	public void ShowBanner(int _positionID){
		if (initBannerSystem) {
			switch (bannerProviderSelected) {
				case BannerProvider.Admob:
					admobProvider.ShowBanner (_positionID);
					break;
				case BannerProvider.FbAudienceNetwork:
					facebookProvider.ShowBanner ();
					break;
			}
		} else {
			PribevoEngine.PostDebug ("Trying to SHOW BANNER even if Banner system disabled, check PribevoEngine configuration...");
		}
	}

	/// <summary>
	/// Only Admob is handled, and nothing is logged when the banner system is off.
	/// </summary>
	public void HideBanner(){
		if (initBannerSystem) {
			switch (bannerProviderSelected) {
				case BannerProvider.Admob:
					admobProvider.HideBanner();
					break;
			}
		}
	}

	public void CancelBanner(){
		if (initBannerSystem) {
			switch (bannerProviderSelected) {
				case BannerProvider.Admob:
					admobProvider.DestroyBanner ();
					break;
				case BannerProvider.FbAudienceNetwork:
					facebookProvider.DestroyBanner ();
					break;
			}
		} else {
			PribevoEngine.PostDebug ("Trying to CANCEL BANNER even if Banner system disabled, check PribevoEngine configuration...");
		}
	}

	/// <summary>
	/// The first ready provider in order wins and the loop stops there. Admob and UnityAds are
	/// skipped while quitting. The initial currentProvider value is only used once something has
	/// been shown.
	/// </summary>
	public void ShowInterstitial(AnalyticsAdPosition _flowPosition){
		
		if (initInterstitialSystem) {
			bool showed = false;
            
			InterstitialProvider currentProvider = InterstitialProvider.Admob;

			for (int i = 0; i < interstitialProviderOrder.Length; i++) {
				switch (interstitialProviderOrder [i]) {
					case InterstitialProvider.Admob:
						if (!IsQuitting && admobProvider.CheckReady ()) {
							admobProvider.ShowInterstitial (_flowPosition);
							currentProvider = InterstitialProvider.Admob;
							showed = true;
						}
						break;
					case InterstitialProvider.UnityAds:
						if (!IsQuitting && unityAdsProvider.CheckReady ()) {
							unityAdsProvider.ShowInterstitial (_flowPosition);
							currentProvider = InterstitialProvider.UnityAds;
							showed = true;
						}
						break;
					case InterstitialProvider.FbAudienceNetwork:
						if (facebookProvider.CheckReady ()) {
							facebookProvider.ShowInterstitial (_flowPosition);
							currentProvider = InterstitialProvider.FbAudienceNetwork;
							showed = true;
						}
						break;
                    case InterstitialProvider.AppLovin:
                        if (appLovinProvider.CheckInterstitialReady())
                        {
                            appLovinProvider.ShowInterstitial(_flowPosition);
                            currentProvider = InterstitialProvider.AppLovin;
                            showed = true;
                        }
                        break;
                    case InterstitialProvider.StartApp:
						if (startappProvider.CheckReady ()) {
							startappProvider.ShowInterstitial (_flowPosition);
							currentProvider = InterstitialProvider.StartApp;
							showed = true;
						}
						break;
				}
				if (showed)
					break;
			}

			// Rotation example: with [Admob, UnityAds, Fb, StartApp], showing UnityAds results in
			// [Admob, Fb, StartApp, UnityAds].
			if (showed) {
				if (showInterstitialOnStart) {
					showInterstitialOnStart = false;
				}
				NextInterstitialProvider (currentProvider);
			} else {
				PribevoEngine.PostDebug ("There was no Interstitial available to show");
				// If an ad was shown during exit, quitting is left to the provider callbacks, such
				// as the StartApp listener below.
				if (IsQuitting) {
					Application.Quit ();
				}
			}
		} else {
			PribevoEngine.PostDebug ("Trying to SHOW INTERSTITIAL even if Interstitial System disabled, check PribevoEngine configuration...");
		}
	}

	public void CancelPendingInterstitial(){
		showInterstitialOnStart = false;
	}

	/// <summary>
	/// Applies the same cap and readiness tests as ShowVideoReward but changes no counters or
	/// status. It returns false when the video system is disabled.
	/// </summary>
	public bool CheckVideoRewardAvailable(){
		bool available = false;
		if (initVideoRewardSystem) {
			for (int i = 0; i < videoRewardProviderOrder.Length; i++) {
				switch (videoRewardProviderOrder [i]) {
					case VideoRewardProvider.UnityAds:
						if (videoRewardLimitationUnity < videoRewardLimitation && unityAdsProvider.CheckReady ()) {
							available = true;
						}
						break;
					case VideoRewardProvider.AppLovin:
						if (videoRewardLimitationAppLovin < videoRewardLimitation && appLovinProvider.CheckVideoRewardReady ()) {
							available = true;
						}
						break;
					}
				if (available)
					break;
			}
		}
		return available;
	}

	public void ShowVideoReward(AnalyticsAdPosition _flowPosition){
		
		if (initVideoRewardSystem) {
			// Prevents a second video from starting while one is marked as playing. In that case
			// the status is left as it is.
			if (VideoRewardStatus != VideoRewardResult.Showing) {
				bool showed = false;

				VideoRewardProvider currentProvider = VideoRewardProvider.UnityAds;
				
				for (int i = 0; i < videoRewardProviderOrder.Length; i++) {
					switch (videoRewardProviderOrder [i]) {
						case VideoRewardProvider.UnityAds:
							if (videoRewardLimitationUnity < videoRewardLimitation && unityAdsProvider.CheckReady ()) {
								// Counts this show against the cap checked above and in
								// CheckVideoRewardAvailable. The counters start at 0 for each
								// instance and are not saved to prefs.
								videoRewardLimitationUnity++;
								VideoRewardStatus = VideoRewardResult.Showing;
								unityAdsProvider.ShowVideoReward (_flowPosition);
								currentProvider = VideoRewardProvider.UnityAds;
								showed = true;
							}
							break;
						case VideoRewardProvider.AppLovin:
							if (videoRewardLimitationAppLovin < videoRewardLimitation && appLovinProvider.CheckVideoRewardReady ()) {
								videoRewardLimitationAppLovin++;
								VideoRewardStatus = VideoRewardResult.Showing;
								appLovinProvider.ShowVideoReward (_flowPosition);
								currentProvider = VideoRewardProvider.AppLovin;
								showed = true;
							}
							break;
					}
					if (showed)
						break;
				}

				// After a show, the provider that played moves to the end of the video order,
				// which is then saved.
				if (showed) {
					NextVideoRewardProvider (currentProvider);
				} else {
					// Callers polling VideoRewardStatus see Failed when every provider was capped
					// or not ready.
					VideoRewardStatus = VideoRewardResult.Failed;
					PribevoEngine.PostDebug ("There was no Video Reward available to show");
				}
			} else {
				PribevoEngine.PostDebug ("Trying to SHOW VIDEO REWARD but there is already video ad playing...");
			}
		} else {
			VideoRewardStatus = VideoRewardResult.Failed;
			PribevoEngine.PostDebug ("Trying to SHOW VIDEO REWARD even if Video Reward System disabled, check PribevoEngine configuration...");
		}
	}
    #endregion
    #region BACK BUTTON
    /// <summary>
    /// There are three paths: show an exit interstitial with IsQuitting set, or quit at once when
    /// the interstitial system or the on-exit option is off.
    /// </summary>
    public void QuitApp () {
		
		if (showInterstitialOnExit) {
			if (initInterstitialSystem) {
				IsQuitting = true;
				ShowInterstitial (AnalyticsAdPosition.Exit);
			} else {
				PribevoEngine.PostDebug ("Trying to show Interstitial before quit but Interstitial system disabled");
				Application.Quit ();
			}
		} else {
			PribevoEngine.PostDebug ("Show Interstitial on exit is disabled");
			Application.Quit ();
		}
	}
    #endregion
    #region ADS
    /// <summary>
    /// All flags are reset first, so a provider left out of the order array stays disabled, even
    /// though unlisted enum values are possible in the inspector.
    /// </summary>
    private void CheckInterstitialProvidersAvailable(){
		isInterstitialAdmobEnable = false;
		isInterstitialStartAppEnable = false;
		isInterstitialUnityAdsEnable = false;
		isInterstitialFbAudienceNetworkEnable = false;
		isInterstitialAppLovinEnable = false;

		for (int i = 0; i < interstitialProviderOrder.Length;i++) {
			switch (interstitialProviderOrder [i]) {
				case InterstitialProvider.Admob:
					isInterstitialAdmobEnable = true;
					break;
				case InterstitialProvider.UnityAds:
					isInterstitialUnityAdsEnable = true;
					break;
				case InterstitialProvider.FbAudienceNetwork:
					isInterstitialFbAudienceNetworkEnable = true;
					break;
				case InterstitialProvider.AppLovin:
					isInterstitialAppLovinEnable = true;
					break;
				case InterstitialProvider.StartApp:
					isInterstitialStartAppEnable = true;
					break;
			}
		}
	}

	private void CheckVideoRewardProvidersAvailable(){
		isVideoRewardUnityAdsEnable = false;
		isVideoRewardAppLovinEnable = false;

		for (int i = 0; i < videoRewardProviderOrder.Length;i++) {
			switch (videoRewardProviderOrder [i]) {
				case VideoRewardProvider.UnityAds:
					isVideoRewardUnityAdsEnable = true;
					break;
				case VideoRewardProvider.AppLovin:
					isVideoRewardAppLovinEnable = true;
					break;
			}
		}
	}

	/// <summary>
	/// Only the selected banner provider is created. Interstitial setup later reuses that same
	/// object instead of replacing it.
	/// </summary>
	private void InitializeBannerProvider(){
		PribevoEngine.PostDebug ("Initializing banner provider");
		switch (bannerProviderSelected) {
			case BannerProvider.Admob:
				admobProvider = new AdmobProvider ();
				admobProvider.InitializeBanner (bannerAdmobID);
				break;

			case BannerProvider.FbAudienceNetwork:
				facebookProvider = new FacebookProvider ();
				facebookProvider.InitializeBanner (bannerFacebookID, this.gameObject);
				break;
		}
	}

	private void InitializeInterstitialProviders(){
		PribevoEngine.PostDebug ("Initializing interstitial providers");
		if (isInterstitialAdmobEnable) {
			// The object is reused if banner setup already created it, so banner and interstitial
			// share one Admob instance.
			if (admobProvider == null)
				admobProvider = new AdmobProvider ();
			admobProvider.Initialize (interstitialAdmobID, pribevoEngineAnalytics);
		}
		
		if (isInterstitialUnityAdsEnable) {
			unityAdsProvider = new UnityAdsProvider();
			unityAdsProvider.Initialize(interstitialUnityAdsID, pribevoEngineAnalytics);
		}

		if (isInterstitialFbAudienceNetworkEnable) {
			if (facebookProvider == null)
				facebookProvider = new FacebookProvider ();
			facebookProvider.Initialize (interstitialFacebookID, this.gameObject, pribevoEngineAnalytics);
		}

		if (isInterstitialAppLovinEnable) {
			appLovinProvider = new AppLovinProvider ();
			appLovinProvider.InitializeInterstitial ();
		}

		if (isInterstitialStartAppEnable) {
			startappProvider = new StartAppProvider ();
			startappProvider.Initialize (pribevoEngineAnalytics);
		}

        interstitialsInitialized = true;
	}

	private void InitializeVideoRewardsProviders(){
        PribevoEngine.PostDebug("Initializing video reward providers");
        // Unity Ads serves both interstitials and videos from one object and one ID. It is only
        // created here if interstitial setup did not already create it, which relies on Start
        // running interstitial setup first.
        if (!isInterstitialUnityAdsEnable && isVideoRewardUnityAdsEnable) {
			unityAdsProvider = new UnityAdsProvider();
			unityAdsProvider.Initialize(interstitialUnityAdsID, pribevoEngineAnalytics);
		}

		if (isVideoRewardAppLovinEnable) {
			// AppLovin is shared the same way. Video setup is added to an existing interstitial
			// instance.
			if(appLovinProvider == null)
				appLovinProvider = new AppLovinProvider();
			appLovinProvider.InitializeVideoReward ();
		}

        videoRewardsInitialized = true;
    }

	//Change order of Interstitial Providers
	private void NextInterstitialProvider(InterstitialProvider _providerShown){
		// Entries after the matched one each shift down one slot. Then the shown provider is
		// written into the last slot.
		bool shiftProviders = false;
		PribevoEngine.PostDebug ("-----.-----");
		PribevoEngine.PostDebug ("OLD CASCADE:");
		for (int i = 0; i < interstitialProviderOrder.Length; i++) {
			PribevoEngine.PostDebug (interstitialProviderOrder[i].ToString());
			if (interstitialProviderOrder [i] == _providerShown) {
				shiftProviders = true;
			} else {
				if (shiftProviders) {
					interstitialProviderOrder [i - 1] = interstitialProviderOrder [i];
				}
			}
		}
		interstitialProviderOrder [interstitialProviderOrder.Length - 1] = _providerShown;
		PribevoEngine.PostDebug ("NEW CASCADE:");
		for (int i = 0; i < interstitialProviderOrder.Length; i++) {
			PribevoEngine.PostDebug (interstitialProviderOrder[i].ToString());
		}
		PribevoEngine.PostDebug ("-----.-----");
		// Saving after every rotation means the next session resumes from the current cascade
		// rather than the inspector order.
		SavePrefs ();
	}

	//Change order of Video Reward Providers
	private void NextVideoRewardProvider(VideoRewardProvider _providerShown){
		// Video example: with [UnityAds, AppLovin], showing UnityAds gives [AppLovin, UnityAds].
		bool shiftProviders = false;
		PribevoEngine.PostDebug ("-----.-----");
		PribevoEngine.PostDebug ("OLD CASCADE:");
		for (int i = 0; i < videoRewardProviderOrder.Length; i++) {
			PribevoEngine.PostDebug (videoRewardProviderOrder[i].ToString());
			if (videoRewardProviderOrder [i] == _providerShown) {
				shiftProviders = true;
			} else {
				if (shiftProviders) {
					videoRewardProviderOrder [i - 1] = videoRewardProviderOrder [i];
				}
			}
		}
		videoRewardProviderOrder [videoRewardProviderOrder.Length - 1] = _providerShown;
		PribevoEngine.PostDebug ("NEW CASCADE:");
		for (int i = 0; i < videoRewardProviderOrder.Length; i++) {
			PribevoEngine.PostDebug (videoRewardProviderOrder[i].ToString());
		}
		PribevoEngine.PostDebug ("-----.-----");
		SavePrefs ();
	}

	/// <summary>
	/// Each refresh call is made only for a provider flagged as enabled, and those are the only
	/// ones the initializers created.
	/// </summary>
	private void CheckInterstitialProvidersRoutine(){

		if (isInterstitialAdmobEnable)
			admobProvider.CheckRoutine ();
		
		if (isInterstitialUnityAdsEnable)
			unityAdsProvider.CheckRoutine ();

		if (isInterstitialFbAudienceNetworkEnable)
			facebookProvider.CheckRoutine ();

		if (isInterstitialAppLovinEnable)
			appLovinProvider.CheckRoutineInterstitial ();

		if (isInterstitialStartAppEnable)
			startappProvider.CheckRoutine ();
	}

	/// <summary>
	/// Unity Ads may also be refreshed by the interstitial routine when it serves both ad types.
	/// </summary>
	private void CheckVideoRewardProvidersRoutine(){
		
		if (isVideoRewardUnityAdsEnable)
			unityAdsProvider.CheckRoutine ();

        if (isVideoRewardAppLovinEnable)
            appLovinProvider.CheckRoutineVideoReward();
    }
    #endregion
    #region PREFS
    /// <summary>
    /// Stores the version and each order entry as its enum integer under an indexed key. Nothing is
    /// written when both systems are disabled.
    /// </summary>
    private void SavePrefs(){
        if (initInterstitialSystem || initVideoRewardSystem){
			PlayerPrefs.SetInt ("PribevoEngine_ProviderVersion", versionNumber);
			if (initInterstitialSystem) {
				for (int i = 0; i < interstitialProviderOrder.Length; i++) {
					PlayerPrefs.SetInt ("PribevoEngine_ProviderOrder_" + i.ToString (), (int)interstitialProviderOrder [i]);
				}
			}
			if (initVideoRewardSystem) {
				for (int i = 0; i < videoRewardProviderOrder.Length; i++) {
					PlayerPrefs.SetInt ("PribevoEngine_ProviderVideoOrder_" + i.ToString (), (int)videoRewardProviderOrder [i]);
				}
			}
			PlayerPrefs.Save ();
		}
	}

	private void LoadPrefs(){
		// A missing version reads as 0. With versionNumber 2 and stored 1, the stored order is
		// ignored and the inspector order is saved with version 2. With equal versions, the stored
		// order is loaded.
		if (PlayerPrefs.GetInt ("PribevoEngine_ProviderVersion", 0) >= versionNumber) {
			if (initInterstitialSystem) {
				// Index 0 acts as the marker that an order was saved. A missing later key falls
				// back to the current entry.
				if (PlayerPrefs.HasKey ("PribevoEngine_ProviderOrder_0")) {
					for (int i = 0; i < interstitialProviderOrder.Length; i++) {
						int providerNumber = PlayerPrefs.GetInt ("PribevoEngine_ProviderOrder_" + i.ToString (), (int)interstitialProviderOrder [i]);
						// A stored number not listed in the switch leaves the configured entry
						// unchanged.
						switch (providerNumber) {
							case 0:
								interstitialProviderOrder [i] = InterstitialProvider.Admob;
								break;
							case 2:
								interstitialProviderOrder [i] = InterstitialProvider.StartApp;
								break;
							case 3:
								interstitialProviderOrder [i] = InterstitialProvider.UnityAds;
								break;
							case 5:
								interstitialProviderOrder [i] = InterstitialProvider.FbAudienceNetwork;
								break;
							case 7:
								interstitialProviderOrder [i] = InterstitialProvider.AppLovin;
								break;
						}
					}
				}
			}

			if (initVideoRewardSystem) {
				if (PlayerPrefs.HasKey ("PribevoEngine_ProviderVideoOrder_0")) {
					for (int i = 0; i < videoRewardProviderOrder.Length; i++) {
						// This uses the same fallback as the interstitial order: a missing key
						// keeps the current entry and unknown numbers are ignored.
						int providerNumber = PlayerPrefs.GetInt ("PribevoEngine_ProviderVideoOrder_" + i.ToString (), (int)videoRewardProviderOrder [i]);
						switch (providerNumber) {
							case 0:
								videoRewardProviderOrder [i] = VideoRewardProvider.UnityAds;
								break;
							case 1:
								videoRewardProviderOrder [i] = VideoRewardProvider.AppLovin;
								break;
						}
					}
				}
			}
		} else {
			// Writes the current order and version, so later launches load from prefs.
			SavePrefs ();
		}
	}
	#endregion
}

/// <summary>
/// The ready flag and last position are static because the nested listener classes have no
/// reference to the provider instance.
/// </summary>
public class StartAppProvider {
    public static bool isStartAppReady;
    private PribevoEngineAnalytics pribevoEngineAnalytics;
    public static AnalyticsAdPosition LastPosition;
	
	void Start(){
		
	}

	public void Initialize(PribevoEngineAnalytics _pribevoEngineAnalytics){
		PribevoEngine.PostDebug ("STARTAPP - Initializing");
        pribevoEngineAnalytics = _pribevoEngineAnalytics;

        // The flag starts false and only the event listener's onReceiveAd sets it true after
        // loading.
        isStartAppReady = false;

		RequestInterstitial ();
	}

	public bool CheckReady(){
		return isStartAppReady;
	}

	public void ShowInterstitial(AnalyticsAdPosition _position){
		PribevoEngine.PostDebug ("STARTAPP - Showing Interstitial");
		// Clearing the flag marks the loaded ad as used, so CheckReady returns false until the new
		// request below succeeds.
		isStartAppReady = false;
		StartApp.StartAppWrapper.AdDisplayListener _adDisplayedImplementation = new AdDisplayListenerImplementation ();
		StartApp.StartAppWrapper.showAd (_adDisplayedImplementation);
		LastPosition = _position;
        // The impression is recorded when show is called, not when the display listener reports
        // it.
        PribevoEngineAnalytics.SendAdAnalytic(AnalyticsCategory.InterstitialImpression, LastPosition, AnalyticsAdProvider.StartApp);
		RequestInterstitial ();
	}

	/// <summary>
	/// A new load is requested only when no ad is ready. The result is logged either way.
	/// </summary>
	public void CheckRoutine(){
		bool isReady = CheckReady ();
		if (!isReady) {
			RequestInterstitial ();
		}
		PribevoEngine.PostDebug ("STARTAPP - Routine check: " + isReady.ToString());
	}

	private void RequestInterstitial(){
		PribevoEngine.PostDebug ("STARTAPP - Requesting Interstitial");
		StartApp.StartAppWrapper.AdEventListener eventListener = new AdEventListenerImplementation ();
		StartApp.StartAppWrapper.loadAd (eventListener);
	}


	public class AdEventListenerImplementation : StartApp.StartAppWrapper.AdEventListener
	{
		/// <summary>
		/// Called by the SDK when a load finishes. This is what lets ShowInterstitial pick
		/// StartApp.
		/// </summary>
		public void onReceiveAd() {
			StartAppProvider.isStartAppReady = true;
		}

		public void onFailedToReceiveAd() {
			StartAppProvider.isStartAppReady = false;
		}
	}

	public class AdDisplayListenerImplementation : StartApp.StartAppWrapper.AdDisplayListener
	{
		/// <summary>
		/// Completes the exit flow QuitApp started by quitting once the ad is closed.
		/// </summary>
		public void adHidden() {
			if (PribevoEngineAds.IsQuitting) {
				Application.Quit ();
			}
		}

		public void adDisplayed() {
		}

		/// <summary>
		/// Reports the click using the position stored by the last ShowInterstitial call, then
		/// quits if an exit flow is in progress.
		/// </summary>
		public void adClicked() {
            PribevoEngineAnalytics.SendAdAnalytic(AnalyticsCategory.InterstitialClick, LastPosition, AnalyticsAdProvider.StartApp);
            if (PribevoEngineAds.IsQuitting) {
				Application.Quit ();
			}
		}
	}
}
