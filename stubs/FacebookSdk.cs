// Stand-in for the Facebook SDK: it keeps the platform implementation that a loader hands it on
// the SDK's one game object; it signs nobody in.
using UnityEngine;

namespace FB {
	public interface IFacebook { }

	public class IOSFacebook : MonoBehaviour, IFacebook { }

	public enum IfNotExist { AddNew, ReturnNull }

	public static class FacebookSdk {
		public static IFacebook Implementation { get; internal set; }
	}

	public abstract class CompiledFacebookLoader : MonoBehaviour {
		protected abstract IFacebook fb { get; }

		void Start() {
			FacebookSdk.Implementation = fb;
			Destroy(this);
		}
	}

	public static class FBComponentFactory {
		const string Name = "UnityFacebookSDKPlugin";

		public static T GetComponent<T>(IfNotExist ifNotExist) where T : MonoBehaviour, new() {
			var sdkObject = GameObject.Find(Name) ?? new GameObject(Name);
			var component = sdkObject.GetComponent<T>();
			return component == null && ifNotExist == IfNotExist.AddNew ? sdkObject.AddComponent<T>() : component;
		}
	}
}
