namespace WelbeTec.DesignPattern {
    using System.Collections.Generic;
    using UnityEngine;
    using System;

    public class Observable<T> : IObservable<T> {
        private class Unsubscriber<T1> : IDisposable {
            /// <summary>
            /// 이 옵저버블 객체를 관찰하는 옵저버들의 리스트
            /// </summary>
            private List<IObserver<T1>> _observers;
            /// <summary>
            /// 이 옵저버블 객체를 관찰하는 옵저버
            /// </summary>
            private IObserver<T1> _observer;
            /// <summary>
            /// Holds the observable's own list, so disposing removes the observer from the live
            /// subscriptions.
            /// </summary>
            public Unsubscriber(List<IObserver<T1>> observers, IObserver<T1> observer) {
                this._observers = observers;
                this._observer = observer;
            }
            /// <summary>
            /// Fields are cleared after the first call, so a second Dispose does nothing.
            /// </summary>
            public void Dispose() {
                if (this._observer != null) {
                    if (this._observers.Contains(this._observer)) {
                        // 이 옵저버가 관찰하던 옵저버블 객체로부터 이 옵저버를 리스트에서 제거
                        this._observers.Remove(this._observer);
                    }
                }
                this._observers = null;
                this._observer = null;
            }
        }
        // 이 옵저버블 객체를 관찰할 옵저버들의 리스트
        private List<IObserver<T>> mObservers = new List<IObserver<T>>();

        /// <summary>
        /// 이 객체를 관찰할 옵저버 추가 (관찰중이면 추가하지 않는다)
        /// </summary>
        /// <param name="o"></param>
        /// <returns>observer와 observable의 관계를 끊기 위한 IDisposable</returns>
        public IDisposable Subscribe(IObserver<T> o) {
            // Subscribing twice adds the observer once, but each call still returns its own handle
            // that removes it.
            if (!mObservers.Contains(o))
                mObservers.Add(o);
            return new Unsubscriber<T>(mObservers, o);
        }

        /// <summary>
        /// 구독해야 옵저버가 옵저버블 객체로부터 변경을 전달받는다.
        /// 따라서 Awake에서 구독시키는 것이 좋다.
        /// 옵저버가 자신이 관찰한 옵저버블의 메모리가 해제되는 시점을 알 수 없기 때문에
        /// unsubscriber라는 자신의 메모리가 해제될 때 호출해야하는 메서드를 전달한다.
        /// </summary>
        /// <param name="o"></param>
        public void Subscribe(Observer<T> o) {
            // The cast holds because the method above always returns an Unsubscriber<T>.
            Unsubscriber<T> unsubscriber = (Unsubscriber<T>)Subscribe((IObserver<T>)o);
            o.Unsubscriber = unsubscriber;
        }

        /// <summary>
        /// 이 객체를 구독하는 옵저버들에게 알림
        /// </summary>
        public void Notify(T tValue) {
            // Notification iterates a copy, as completion does, so observers may dispose their
            // handles inside OnNext or OnError.
            foreach (IObserver<T> observer in mObservers.ToArray()) {
                observer.OnNext(tValue);
            }
        }
        public void NotifyError(Exception e) {
            foreach (IObserver<T> observer in mObservers.ToArray()) {
                {
                    observer.OnError(e);
                }
            }
        }
        public void NotifyComplete() {
            // Completion iterates a copy, so observers may dispose their handles inside
            // OnCompleted; every observer is then dropped.
            IObserver<T>[] observerBuf = mObservers.ToArray();
            foreach (IObserver<T> curObserver in observerBuf) {
                curObserver.OnCompleted();
            }
            mObservers.Clear();
        }
    }
}
