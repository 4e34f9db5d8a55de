/*
 * Applies the saved sound switches and then calls the callback synchronously.
 */
using UnityEngine;
using System;

public class SplashService
{
    public void LoadInitData( Action _callback )
    {
        CheckSoundSetting();

        if( _callback != null ){
            _callback();
        }
    }

    private void CheckSoundSetting()
    {
        // A stored value of 1, or the default of 1 when the key is unset, leaves sound on; any
        // other value mutes it.
        SoundManager.Instance.SetBgmMute(PlayerPrefsUtils.GetIntFromPlayerPrefs("BGMSwitch", 1) != 1);
        SoundManager.Instance.SetSeMute(PlayerPrefsUtils.GetIntFromPlayerPrefs("SESwitch", 1) != 1);
    }


}
