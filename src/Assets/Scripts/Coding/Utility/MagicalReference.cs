/*
 * Lazily finds an object of type T with a scene search and caches it, searching again on each read
 * while the cache is null or the cached object was destroyed.
 */
using System;

using UnityEngine;


public class MagicalReference<T> where T : UnityEngine.Object
{
    private T _ref;
    public T reference
    {
        get
        {
            if( _ref == null )
            {
                _ref = (T )GameObject.FindObjectOfType( typeof( T ));
            }
            return _ref;
        }
    }
}
