/*
 * A project-local observable whose one method, Subscribe, takes a System IObserver and returns an
 * IDisposable.
 */
using System;

namespace WelbeTec.DesignPattern
{
    public interface IObservable<T>
    {
        IDisposable Subscribe(IObserver<T> observer);
    }
}
