// Stand-in for the Unity engine's Behaviour: a component that can be enabled and disabled.
namespace UnityEngine {
	public class Behaviour : Component {
		bool on = true;

		public bool enabled {
			get { return on; }
			set {
				if (on == value) return;
				on = value;
				Runtime.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return on && go.activeInHierarchy; } }
	}
}
