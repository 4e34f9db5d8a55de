/*
 * Loads nothing and calls the callback at once when it is non-null.
 */
using UnityEngine;
using System;

public class TutorialService
{
    public void LoadInitData( Action _callback )
    {
        if( _callback != null ){
            _callback();
        }
    }
}
