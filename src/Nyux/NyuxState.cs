/*
 * Holds one value of type T and notifies Watch subscribers each time Commit stores a value, even
 * an unchanged one; Data is read-only from outside.
 */
using UnityEngine;

namespace Nyux
{
    public class NyuxState<T>
    {

        public delegate void NyuxObservable(T data);

        public event NyuxObservable Watch;

        T _data;

        public T Data
        {

            get
            {

                return _data;
            }
        }

        public void Commit(T data)
        {

            this._data = data;
            Watch?.Invoke(_data);
        }
    }


}
