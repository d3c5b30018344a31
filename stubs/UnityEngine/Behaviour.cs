// Stand-in for the Unity engine's Behaviour: a component that can be enabled and disabled.
namespace UnityEngine {
	/// <summary>A component with an enabled flag; scripts get OnEnable/OnDisable when it changes on an active object.</summary>
	public class Behaviour : Component {
		bool enabledFlag = true;

		public bool enabled {
			get { return enabledFlag; }
			set {
				if (value == enabledFlag) return;
				enabledFlag = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awoken && !destroyed && go.activeInHierarchy) Engine.SetEnabledState(mb, value);
			}
		}
	}
}
