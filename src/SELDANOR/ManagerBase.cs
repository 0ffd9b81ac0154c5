/*
 * Shared status for managers that run one web request in a coroutine. PreCoroutine clears the
 * flags, and PostCoroutine folds in the WebAPI error code, runs the success or failure action,
 * then marks the work done. The static fields belong to each closed type, so every ManagerBase<T>
 * subclass keeps its own flags.
 */
using System;
using UnityEngine;
using SELDANOR.SelvaTec;
using MiniJSON;

namespace SELDANOR
{
	public class ManagerBase<T> where T:class, new()
	{
		
		protected static bool mDone;

		protected static bool mError;

		protected static int mErrorCode;
		
		protected static void PreCoroutine( System.Action action = null ) {
			mDone  = false;
			mError = false;
			if (action!=null) {
				action();
			}
		}
		
		protected static void PostCoroutine( System.Action action1 = null, System.Action action2 = null ) {
			NextCoroutine( action1, action2 );
			// Set after the actions, so a caller polling isDone never sees done before they
			// finish.
			mDone = true;
		}
		
		protected static void NextCoroutine( System.Action action1 = null, System.Action action2 = null ) {
			int errCode = WebAPI.ErrorResult;
			// Only a positive code counts as an error; zero or a negative value leaves mError as
			// it already was.
			if (errCode > 0) {
				mError = true;
				mErrorCode = errCode;
			}
			if (mError) {
				if( action2!=null ) {
					action2();
				}
			} else {
				if( action1!=null ) {
					action1();
				}
			}
		}
		
		public static bool isDone() {
			return mDone;
		}
		
		public static bool isError() {
			return mError;
		}
		
		public static int getErrorCode() {
			return mErrorCode;
		}
		
	}
}
