/*
 * Has no data to load and immediately calls the callback if one is given.
 */
using UnityEngine;
using System;

public class TitleService
{
    public void LoadInitData( Action _callback )
    {
        if( _callback != null ){
            _callback();
        }
    }
}
