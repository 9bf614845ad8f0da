// Stand-in for the Unity packages and SDKs (Cinemachine, ironSource, Facebook, Adjust, Fabric Answers, Spitfire/Davinci); each call is one Debug.Log line.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cinemachine {
	public class CinemachineVirtualCamera : MonoBehaviour {
		public int Priority = 10;
	}
}

public static class IronSourceAdUnits {
	public const string BANNER = "banner";
	public const string INTERSTITIAL = "interstitial";
	public const string REWARDED_VIDEO = "rewardedvideo";
}

public class IronSourceError {
	public string description;
	public IronSourceError(string description) { this.description = description; }
}

public class IronSourcePlacement {
	public string rewardName;
	public int rewardAmount;
}

/// The SDK's callbacks; a test may raise one the way the SDK would.
public static class IronSourceEvents {
	public static Action onBannerAdLoadedEvent, onBannerAdClickedEvent, onBannerAdScreenPresentedEvent, onBannerAdScreenDismissedEvent, onBannerAdLeftApplicationEvent;
	public static Action<IronSourceError> onBannerAdLoadFailedEvent;
	public static Action onInterstitialAdReadyEvent, onInterstitialAdShowSucceededEvent, onInterstitialAdClickedEvent, onInterstitialAdOpenedEvent, onInterstitialAdClosedEvent;
	public static Action<IronSourceError> onInterstitialAdLoadFailedEvent, onInterstitialAdShowFailedEvent;
	public static Action onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent, onRewardedVideoAdStartedEvent, onRewardedVideoAdEndedEvent;
	public static Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent, onRewardedVideoAdClickedEvent;
	public static Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
}

public class IronSource {
	static IronSource agent;
	/// Set by a test only: the next video fails to show.
	public static bool FailNextVideo;

	public static IronSource Agent { get { return agent ?? (agent = new IronSource()); } }

	public void init(string appKey, string adUnit) { Debug.Log("ironSource init " + appKey + " " + adUnit); }

	/// Opened at once, then about a second later started, ended, rewarded and closed, as a watched video does.
	public void showRewardedVideo() {
		Debug.Log("ironSource showRewardedVideo");
		if (FailNextVideo) {
			FailNextVideo = false;
			Engine.Schedule(0.1f, () => Raise(IronSourceEvents.onRewardedVideoAdShowFailedEvent, new IronSourceError("no fill")));
			return;
		}
		Raise(IronSourceEvents.onRewardedVideoAdOpenedEvent);
		Engine.Schedule(1f, () => {
			Raise(IronSourceEvents.onRewardedVideoAdStartedEvent);
			Raise(IronSourceEvents.onRewardedVideoAdEndedEvent);
			Raise(IronSourceEvents.onRewardedVideoAdRewardedEvent, new IronSourcePlacement { rewardName = "Reward", rewardAmount = 1 });
			Raise(IronSourceEvents.onRewardedVideoAdClosedEvent);
		});
	}

	static void Raise(Action a) { if (a != null) a(); }
	static void Raise<T>(Action<T> a, T value) { if (a != null) a(value); }
}

namespace Facebook.Unity {
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);

	public static class FB {
		public static bool IsInitialized { get; private set; }

		/// <summary>
		/// Completion is raised synchronously inside Init and onHideUnity is ignored, whereas the
		/// Facebook SDK finishes initialisation asynchronously.
		/// </summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) {
			Debug.Log("Facebook Init");
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp() { Debug.Log("Facebook ActivateApp"); }

		public static void LogPurchase(float amount, string currency, Dictionary<string, object> parameters) {
			Debug.Log("Facebook LogPurchase " + amount + " " + currency + " " + string.Join(", ", parameters));
		}
	}
}

namespace com.adjust.sdk {
	public class AdjustEvent {
		internal string token;
		public AdjustEvent(string eventToken) { token = eventToken; }
	}

	public class Adjust : MonoBehaviour {
		public void Launch(string appToken) { Debug.Log("Adjust Launch " + appToken); }
		public static void trackEvent(AdjustEvent adjustEvent) { Debug.Log("Adjust trackEvent " + adjustEvent.token); }
	}
}

namespace Fabric.Answers {
	public static class Answers {
		/// <summary>
		/// The attributes are neither logged nor kept here, whereas Fabric Answers sends them with
		/// the event.
		/// </summary>
		public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null) {
			Debug.Log("Answers LogCustom " + eventName);
		}
	}
}

namespace SpitfireApi.Singleton {
	public class SingletonBase<T> where T : new() {
		static T instance;
		public static T Instance { get { if (instance == null) instance = new T(); return instance; } }
	}
}

namespace SpitfireApi.Runtime {
	/// The SDK's scene object: when it starts with no registered user it asks for registration.
	public class SpitfireRuntime : MonoBehaviour {
		void Start() {
			Debug.Log("Spitfire started");
			if (!Spitfire.Instance.User.IsRegistered) Spitfire.Instance.User.RaiseRegistrationRequired();
		}
	}
}

namespace SpitfireApi {
	public enum DavinciEventType { AppStart }

	public class Spitfire : Singleton.SingletonBase<Spitfire> {
		public DavinciEvents DavinciEvents = new DavinciEvents();
		public SpitfireUser User = new SpitfireUser();
	}

	public class SpitfireUser {
		public event Action OnRegistrationRequired;
		public bool IsRegistered { get; private set; }
		internal void RaiseRegistrationRequired() { if (OnRegistrationRequired != null) OnRegistrationRequired(); }
		public void AutoRegister(bool auto) { Debug.Log("Spitfire AutoRegister " + auto); IsRegistered = true; }
	}

	public class DavinciEvents {
		public void LogEvent(DavinciEventType type) { Debug.Log("Davinci LogEvent " + type); }
		public void LogCustomEvent(string name, DavinciConnector.TrackVars vars) { Debug.Log("Davinci LogCustomEvent " + name + " " + vars); }
	}

	public static class DavinciConnector {
		public class TrackVars {
			List<KeyValuePair<string, object>> vars = new List<KeyValuePair<string, object>>();
			public static TrackVars Create() { return new TrackVars(); }
			public void Add(string key, object value) { vars.Add(new KeyValuePair<string, object>(key, value)); }
			public override string ToString() { return string.Join(", ", vars.Select(v => v.Key + "=" + v.Value)); }
		}
	}
}
