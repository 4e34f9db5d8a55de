/*
 * Init finds the logo animators under Canvas/Offset. When the service callback fires, a coroutine
 * fades the logos in one by one, holds, fades them out, and then asks the command to move to the
 * next scene.
 */
using UnityEngine;
using System.Collections;

public class SplashView : BaseView
{

    // 各ロゴパーツ
    private Transform uiCanvas;
    private Transform offset;
    private int logoTotalCount = 0;

    private Animator[] logoAnimators;

    #region Unity Message
    public override void Init()
    {
        if( uiCanvas == null ){
            uiCanvas = this.transform.parent.FindChild("Canvas");
        }

        if( offset == null ){
            offset = uiCanvas.FindChild("Offset");
        }

        logoTotalCount = offset.childCount;

        logoAnimators = offset.GetComponentsInChildren<Animator>();

    }

    public override void NotifyDestroy()
    {
        base.NotifyDestroy();
    }
    #endregion

    public void InitiallizeFromService()
    {
        // The coroutine is started by its name as a string, so this must match the method name
        // LogoFadein.
        StartCoroutine("LogoFadein");
    }

    private IEnumerator LogoFadein()
    {
        // Waits until the engine splash screen is gone, plus one more frame, before any fade
        // starts.
        while( Application.isShowingSplashScreen ){
            yield return null;
        }
        yield return null;

        // Logos start 0.2 s apart, so with three logos the fade-in phase takes 0.6 s before the
        // 1.5 s hold.
        for( int i = 0; i < logoTotalCount; i++ ){
            logoAnimators[i].Play("Fadein");
            yield return new WaitForSeconds( 0.2f );
        }

        yield return new WaitForSeconds( 1.5f );

        for( int i = 0; i < logoTotalCount; i++ ){
            logoAnimators[i].Play("Fadeout");
            yield return new WaitForSeconds( 0.2f );
        }

        yield return new WaitForSeconds( 1f );
        GotoNextScene();
    }

    public void GotoNextScene()
    {
        SplashContext.Instance.command.GotoNextScene();
    }

}
