using UnityEngine;

namespace Belnoren
{
	/// <summary>
	/// The consent popup that Beacon.ShowConsent creates: each answer goes to Legal and closes the popup.
	/// </summary>
	public class ConsentPopup : MonoBehaviour
	{
		public void Yes()
		{
			Legal.HitConsent();
			Destroy(gameObject);
		}
		public void No()
		{
			Legal.HitNoConsent();
			Destroy(gameObject);
		}
		public void Minor()
		{
			Legal.HitMinor();
			Destroy(gameObject);
		}
	}
}
