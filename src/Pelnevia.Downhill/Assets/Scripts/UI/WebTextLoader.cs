/*
 * Downloads text into a label and shows its content panel only once a download has succeeded and
 * the panel is meant to be visible. Show and Hide implement the panel transition with zero
 * duration. After one successful download, later download calls end immediately, while a failed
 * download can be retried.
 */
using UnityEngine;
using TMPro;
using System.Collections;


public class WebTextLoader : MonoBehaviour, IPanelTransition
{
	[SerializeField] TextMeshProUGUI m_updateTextField = default;
	[SerializeField] GameObject m_content = default;

	private bool m_hasUpdate;
	private bool m_isEnable;

	public void Initialize()
	{
		StartDownload();
	}

	public void StartDownload()
	{
		StartCoroutine(DownloadTextRoutine());
	}

	private IEnumerator DownloadTextRoutine()
	{
		if (m_hasUpdate)
			yield break;

		var getReq = UnityEngine.Networking.UnityWebRequest.Get(UrlResolver.Resolve(Globals.infoGitHubURL.DecryptLiteral()));

		yield return getReq.Send();

		//check for error
		if (getReq.isNetworkError || !string.IsNullOrEmpty(getReq.error))
		{
			// A failure leaves the label and the panel untouched.
			m_hasUpdate = false;
			yield break;
		}
		else
		{
			m_updateTextField.text = getReq.downloadHandler.text;
			m_hasUpdate = true;

			// If Show ran before the download finished, the content appears now.
			if (m_isEnable)
				Show();
		}
	}

	public float Show()
	{
		m_isEnable = true;
		if (m_hasUpdate)
			m_content.SetActive(true);
		return 0f;
	}

	public float Hide()
	{
		m_isEnable = false;
		// Hiding always deactivates the content, whether or not a download succeeded.
		m_content.SetActive(false);
		return 0f;
	}
}
