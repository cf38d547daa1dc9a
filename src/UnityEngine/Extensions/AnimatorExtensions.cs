namespace UnityEngine.Extensions{

	/// <summary>
	/// Called once an Animator is initialised.
	/// </summary>
	public delegate void AnimatorInitCallback();
}

namespace UnityEngine{

	using UnityEngine.Extensions;

	/// <summary>
	/// Animation events put on an Animator's clips by clip name. The methods sit in UnityEngine so that
	/// every script using UnityEngine reaches them; only the callback type needs UnityEngine.Extensions.
	/// </summary>
	public static class AnimatorExtensions{
		/// <summary>
		/// function is sent to the Animator's GameObject when the clip ends; offset is in frames,
		/// so -5 fires five frames before the end.
		/// </summary>
		public static Animator AddCompleteEvent(this Animator animator, string clipName, string function, int offset = 0){
			return AddCompleteEvent(animator, clipName, function, 0, offset);
		}

		public static Animator AddCompleteEvent(this Animator animator, string clipName, string function, int intParameter, int offset){
			AddClipEvent(animator, clipName, function, intParameter, null, offset);
			return animator;
		}

		public static Animator AddCompleteEvent(this Animator animator, string[] clipNames, string function){
			foreach(var clipName in clipNames){
				AddCompleteEvent(animator, clipName, function);
			}
			return animator;
		}

		/// <summary>
		/// Calls back at once if the Animator is initialised, else once it becomes so.
		/// </summary>
		public static void OnInitializeComplete(this Animator animator, AnimatorInitCallback callback){
			if(animator.isInitialized){
				callback();
			}else{
				var waiter = animator.gameObject.AddComponent<AnimatorInitWaiter>();
				waiter.animator = animator;
				waiter.callback = callback;
			}
		}

		/// <summary>
		/// Clips are shared by every copy of a prefab, so an event that another copy already added is
		/// not added again (it would fire twice).
		/// </summary>
		internal static void AddClipEvent(Animator animator, string clipName, string function, int intParameter, string stringParameter, int offset){
			foreach(var clip in animator.runtimeAnimatorController.animationClips){
				if(clip.name != clipName)
					continue;
				float time = clip.length + offset / clip.frameRate;
				foreach(var e in clip.events){
					if(e.functionName == function && e.time == time && e.intParameter == intParameter && e.stringParameter == stringParameter)
						return;
				}
				var evt = new AnimationEvent();
				evt.functionName = function;
				evt.time = time;
				evt.intParameter = intParameter;
				evt.stringParameter = stringParameter;
				clip.AddEvent(evt);
				return;
			}
		}
	}

	/// <summary>
	/// Sits beside an Animator that is not yet initialised, calls back once it is, then removes itself.
	/// </summary>
	internal class AnimatorInitWaiter : MonoBehaviour{
		internal Animator animator;
		internal AnimatorInitCallback callback;

		void Update(){
			if(animator.isInitialized){
				callback();
				Destroy(this);
			}
		}
	}
}
