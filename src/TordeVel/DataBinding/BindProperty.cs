/*
 * Wraps a value of type T and raises OnDataChange with the new value on every assignment to Data,
 * including one that repeats the old value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TordeVel.DataBinding {
    public class BindProperty<T> {
        public delegate void DataChanged(T data);

        T _data;

        public event DataChanged OnDataChange;

        public T Data {
            set {
                this._data = value;
                OnDataChange?.Invoke(_data);
            }
            get {
                return _data;
            }
        }

    }
}
