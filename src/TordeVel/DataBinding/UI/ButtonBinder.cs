/*
 * Binds a Button's click to a parameterless public method, named by Method, on the Context
 * registered under the full type name held in Context. The lookup happens once in Start, so that
 * Context must have registered in its Awake by then; if it has not, no listener is added.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace TordeVel.DataBinding.UI
{
    public class ButtonBinder : MonoBehaviour
    {

        public string Context;

        public string Method;

        Context con;
        Button _button;
        MethodInfo _methodInfo;

        public void Start()
        {

            _button = GetComponent<Button>();

            if (ContextHolder.map.ContainsKey(Context))
            {

                con = ContextHolder.map[Context];

                try
                {
                    // GetMethod throws when several overloads share the name, and the catch logs
                    // this and leaves the button unbound. When no public method matches, it
                    // returns null and the listener is still added.
                    _methodInfo = con.GetType().GetMethod(Method);

                    _button.onClick.AddListener(Execute);
                }
                catch (Exception e)
                {
                    Debug.LogWarning(e);
                }             

            }



        }

        public void Execute()
        {
            // Passing null as the arguments means the target method must take no parameters.
            _methodInfo.Invoke(con, null);
        }


    }

}
