/*
 * Wraps a delegate as an IObserver: Subscribe stores the delegate and registers with the source,
 * each OnNext passes its value to that delegate, and completion disposes the unsubscribe handle
 * kept in Unsubscriber.
 */
namespace WelbeTec.DesignPattern {
    using System;

    public class Observer<T> : IObserver<T> {
        private Action<T> mOnNext;

        /// <summary>
        /// The handle that Observable.Subscribe(Observer) hands back for unsubscribing.
        /// </summary>
        public IDisposable Unsubscriber { get; set; }

        public void Subscribe(Observable<T> source, Action<T> onNext) {
            this.mOnNext = onNext;
            source.Subscribe(this);
        }

        public void Unsubscribe() {
            // Clearing the handle after disposing it means a second call, such as OnCompleted
            // after Unsubscribe, does nothing.
            if (this.Unsubscriber != null) {
                this.Unsubscriber.Dispose();
                this.Unsubscriber = null;
            }
        }

        public void OnNext(T value) {
            if (this.mOnNext != null)
                this.mOnNext(value);
        }

        public void OnError(Exception error) {
        }

        public void OnCompleted() {
            this.Unsubscribe();
        }
    }
}
