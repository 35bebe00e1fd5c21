/*
 * Animates heart sprites from CoinsPool flying to a target and fills a level bar as they land.
 * StartAnim queues a batch after an optional delay. Update moves each heart along the pool's
 * curves, adds its value to the bar's goal on arrival, and after the last one lands calls
 * ClienchefsGameOverController.instance.NextAnim a quarter second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeartsController : MonoBehaviour {
	public Transform targetTransform;
	public UnityEngine.UI.Image lvlBar;
	private List<Coin> coinsAnim;
	public float heartDelay = 0.05f;
	public float lerpSpeed = 0.5f;
	public IEnumerator StartAnim(Vector3 _origin, int _qty,  float value, float delayTime = 0) {
		yield return new WaitForSeconds(delayTime);
		if(coinsAnim == null) coinsAnim = new List<Coin>();
		// Only a fresh batch re-bases the bar, so hearts added while others are still flying add
		// to the same goal.
		if(coinsAnim.Count == 0) {
			startPercent = lvlBar.fillAmount;
			offset = 0;
		}
		coinsAnim.AddRange(CoinsPool.instance.NewCoins(_qty, value, 2, _origin, true, heartDelay, "InGameInterfaceOverSpriteRenderers", 10));
	}
	private float startPercent, offset;
	void Update() {
		if(coinsAnim != null && coinsAnim.Count > 0) {
			for(int i = 0; i < coinsAnim.Count; i++) {
				Coin c = coinsAnim[i];
				if(c.delay > 0) {
					c.delay -= Time.deltaTime;
					continue;
				}
				//Distribui as coisas no espaço (A DEPENDER DA INTERPOLAÇÃO/PROGRESSO)
				c.instance.transform.position = Vector3.Lerp(c.origin, targetTransform.position - (transform.position.y <= 10 ? Vector3.zero : new Vector3(20f, 20f, 0f)), CoinsPool.instance.speedChange.Evaluate(c.time));
				c.instance.transform.position += new Vector3(c.origin.y - (targetTransform.position.y - (transform.position.y <= 10 ? 0 : 20f)), -(c.origin.x - (targetTransform.position.x - (transform.position.y <= 10 ? 0 : 20f))), 1f).normalized * CoinsPool.instance.orthogonalDeviation.Evaluate(CoinsPool.instance.speedChange.Evaluate(c.time)) * c.randomizer;
				c.instance.transform.localScale = CoinsPool.instance.coinScale * Camera.main.orthographicSize / 5f * Vector3.one;//AUMENTA CONFORME A CÂMERA FICA MAIS DISTANTE
				if(c.time > 1) {
					CoinsPool.instance.DeactivateCoin(c);
					c.instance.transform.position = new Vector3(30, 30, 0);
					offset += c.value;
					MelvovexAudio.WEvent("collect_mateial_shells");
					toDeactivate.Add(c);
				}
				c.time += Time.deltaTime * CoinsPool.instance.speed; //Velocidade de interpolação
			}
		}

		// Moves the fill a lerpSpeed fraction of the way toward startPercent plus the landed value
		// each frame; for example, 0.5 halves the gap.
		lvlBar.fillAmount = Mathf.Lerp(lvlBar.fillAmount, startPercent + offset, lerpSpeed);
		
		// Finished hearts are removed after the loop, so the list is not changed while it is being
		// indexed.
		if(toDeactivate.Count > 0) {
			foreach(Coin c in toDeactivate) coinsAnim.Remove(c);
			toDeactivate.Clear();
			if(coinsAnim.Count == 0) {
				Invoke("NextAnim", 0.25f);
			}
		}
	}

	public void NextAnim() {
		ClienchefsGameOverController.instance.NextAnim();
	}

	List<Coin> toDeactivate = new List<Coin>();

	public void ResetBar() {
	    startPercent = lvlBar.fillAmount;
	    offset = 0;
	}
}
