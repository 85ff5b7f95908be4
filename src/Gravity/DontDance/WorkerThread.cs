/*
 * Runs one action on a background thread each time DoWork signals it. Start must be called first
 * because it creates the events, and Stop sets the quit event and waits for the thread to end.
 * Several DoWork calls made before the thread wakes lead to a single run, because the
 * AutoResetEvent holds only one signal.
 */
using UnityEngine;
using System;
using System.Threading;

namespace Gravity.DontDance {
	public class WorkerThread {
		ManualResetEvent quitEvent;
		AutoResetEvent runEvent;
		Thread workThread;
		Action action;
		bool enableDebug;

		public WorkerThread(Action action) {
			this.action = action;
		}

		public void Start() {
			if(enableDebug) {
				Debug.Log("Start BackgroundWorker");
			}

			quitEvent = new ManualResetEvent(false);
			runEvent = new AutoResetEvent(false);

			workThread = new Thread(Proc);
			workThread.Name = "Worker";
			//ワーカースレッドはアプリが終了する時に一緒に終了して構わない
			workThread.IsBackground = true;
			workThread.Start();
		}

		public void Stop() {
			if(enableDebug) {
				Debug.Log("Stop BackgroundWorker");
			}
			quitEvent.Set();
			workThread.Join();
		}

		public void DoWork() {
			runEvent.Set();
		}

		void Proc() {
			if(enableDebug) {
				Debug.Log("Begin Proc");
			}

			WaitHandle[] waitHandles = new WaitHandle[] {
				runEvent,
				quitEvent
			};

			while(true) {
				// Work queued before Stop still runs once before the thread ends.
				bool run = WaitHandle.WaitAny(waitHandles) == 0 || runEvent.WaitOne(0);
				bool quit = quitEvent.WaitOne(0);
				if(!run) {
					break;
				}

				try {
					action();
				} catch(Exception e) {
					// An exception from the action is logged, and the loop goes on waiting for
					// more work.
					Debug.LogError(e);
				}
				if(quit) {
					break;
				}
			}

			if(enableDebug) {
				Debug.Log("End Proc");
			}
		}
	}
}
