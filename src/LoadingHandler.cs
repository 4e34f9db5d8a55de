/*
 * Animates a radial loading image while the object is enabled: the fill grows from zero to full at
 * AmountSpeed per second, holds, then restarts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingHandler : MonoBehaviour
{
	private const float AmountSpeed = 1f;
	private const float AmountFillInterval = 0.5f;
	private bool isInitialized = false;
	private Image loadingImage;
	private Coroutine loadingAnimationCoroutine;

	private void Initialize()
	{
		loadingImage = transform.FindChild("Panel/ProgressRadialHollow").GetComponent<Image>();
		loadingImage.fillAmount = 0f;
		isInitialized = true;
	}
	
	private void ClearLoadingAnimation()
	{
		if (loadingAnimationCoroutine != null)
		{
			StopCoroutine(loadingAnimationCoroutine);
			loadingAnimationCoroutine = null;
		}
	}
	
	void OnEnable()
	{
		// The child image lookup runs only on the first enable; later enables reuse it and
		// continue from the current fill.
		if (!isInitialized)
		{
			Initialize ();
		}

		ClearLoadingAnimation ();
		loadingAnimationCoroutine = StartCoroutine(LoadingAnimationCoroutine());
	}
	
	private IEnumerator LoadingAnimationCoroutine()
	{
		while(true)
		{
			while (loadingImage.fillAmount < 1f)
			{
				// At speed 1 a full fill takes about one second, followed by a half-second pause
				// before the reset.
				loadingImage.fillAmount += Time.deltaTime * AmountSpeed;
				yield return null;
			}
			yield return new WaitForSeconds(AmountFillInterval);
			loadingImage.fillAmount = 0f;
		}
	}
	
	void OnDisable()
	{
		ClearLoadingAnimation ();
	}
}
