/*
 * Wraps an IEnumerator so a caller can step it by hand with next(), from either a fixed enumerator
 * or a factory delegate. next() calls the factory when no run is active and advances the new
 * enumerator at once. On later calls it advances only when condition() allows. When a run ends the
 * enumerator is cleared, so a factory starts a fresh run on the following call, unless
 * autoDestruct has dropped the factory. kgCoroutineDelay's condition treats each yielded float as
 * seconds to wait, summing Time.deltaTime. kgCoroutineDelay<T> adds a stored version value.
 */
using System.Collections;
using Time = UnityEngine.Time;


namespace evrovel.unity
{
    //------------------------------------------------------------------------------------------------------------------------
	// kgCoroutine
	//------------------------------------------------------------------------------------------------------------------------
	public class kgCoroutine
	{
		/// <summary>
		/// Factory called at the start of each run to produce a new enumerator.
		/// </summary>
		public delegate IEnumerator coroutineDel();

		//------------------------------------------------------------------------------------------------------------------------
		// Members
		//------------------------------------------------------------------------------------------------------------------------
		coroutineDel _coroutineDel;
		IEnumerator _coroutine;
		bool _autoDestruct;

		//------------------------------------------------------------------------------------------------------------------------
		// Accessor
		//------------------------------------------------------------------------------------------------------------------------
		public IEnumerator coroutine {
			get {
				return _coroutine;
			}
			protected set {
				_coroutine = value;
			}
		}

		public coroutineDel coroutineFunc {
			get {
				return _coroutineDel;
			}
			set {
				// Replacing the factory discards any running enumerator, so the next next() starts
				// from the new factory.
				coroutine = null;
				_coroutineDel = value;
			}
		}

		public bool autoDestruct {
			get {
				return _autoDestruct;
			}
			set {
				_autoDestruct = value;
			}
		}

		//------------------------------------------------------------------------------------------------------------------------
		// Constructor
		//------------------------------------------------------------------------------------------------------------------------
		public kgCoroutine(coroutineDel func, bool autoDestruct = false) {
			coroutineFunc = func;
			this.autoDestruct = autoDestruct;
		}

		public kgCoroutine(IEnumerator coroutine) {
			this.coroutine = coroutine;
			this.autoDestruct = false;
		}

		//------------------------------------------------------------------------------------------------------------------------
		// Methods
		//------------------------------------------------------------------------------------------------------------------------
		/// <returns><c>true</c>, if remain exist, <c>false</c> otherwise.</returns>
		public bool next() {
			// Reached once a run has ended with no factory left, e.g. an enumerator-only instance
			// or one with autoDestruct set.
			if (coroutine == null && coroutineFunc == null) {
				return false;
			}

			if (coroutine == null) {
				// The first step runs in the same call that creates the enumerator, so current()
				// holds the first yielded value right after that next().
				coroutine = coroutineFunc();
				if (!coroutine.MoveNext()) {
					coroutine = null;
					if (autoDestruct) {
						coroutineFunc = null;
					}
					return false;
				}
			} else if (condition() && !coroutine.MoveNext()) {
				coroutine = null;
				if (autoDestruct) {
					coroutineFunc = null;
				}
				return false;
			}

			return true;
		}

		/// <summary>
		/// With a factory, the next next() restarts the run; an enumerator-only instance has
		/// nothing left and returns false.
		/// </summary>
		public virtual void reset() {
			if (coroutine != null) {
				coroutine = null;
			}
		}

		protected virtual bool condition() {
			return true;
		}

		/// <summary>
		/// Valid only while a run is active; coroutine is null before the first next() and after a
		/// run ends.
		/// </summary>
		public virtual object current() {
			return coroutine.Current;
		}

		/// <summary>
		/// The as cast yields null when the current value is not a T.
		/// </summary>
		public virtual T current<T>() where T : class {
			return current() as T;
		}
	}


    //------------------------------------------------------------------------------------------------------------------------
	// kgCoroutineDelay
	//------------------------------------------------------------------------------------------------------------------------
	public class kgCoroutineDelay : kgCoroutine
	{
		/// <summary>
		/// Seconds accumulated toward the current yielded wait; reset to 0 when a wait completes.
		/// </summary>
		float time;
		public kgCoroutineDelay(coroutineDel func, bool autoDestruct = false) : base(func, autoDestruct) {}
		public kgCoroutineDelay(IEnumerator coroutine) : base(coroutine) {}

		protected override bool condition() {
			// A null Current, such as from yield return null, is stepped here. If MoveNext finds
			// another value, false is returned so next() does not advance past it in the same
			// call.
			if (coroutine.Current == null) {
				// Once the enumerator is finished, let next() step it again to see the end.
				return !coroutine.MoveNext();
			}
			// Each non-null yielded value must be a boxed float; an int such as 1 fails this
			// unboxing cast.
			var current = (float) coroutine.Current;
			// Trace with yield 0.5f and deltaTime 0.2: time goes 0, 0.2, 0.4, 0.6, and on the
			// fourth call 0.6 ≥ 0.5 lets next() advance. The passing frame's delta is not added.
			if (time >= current) {
				time = 0f;
				return true;
			}
			time += Time.deltaTime;
			return false;
		}

		/// <summary>
		/// Clears the partial wait so a restarted run does not inherit it.
		/// </summary>
		public override void reset() {
			time = 0f;
			base.reset();
		}
	}

    public class kgCoroutineDelay<T> : kgCoroutineDelay
    {
        T _version;
        public kgCoroutineDelay(coroutineDel func, bool autoDestruct = false) : base(func, autoDestruct) {}

        public T version
        {
            get { return _version; }
            set { _version = value; }
        }
    }
}
