/*
 * Shows a drink built from layered sprite renderers. Reset hides every layer. DoColor turns on the
 * glass and chooses a shake sprite from up to four colour codes. DoSirup sets a matching bottom
 * and top syrup sprite, and DoTopping shows one topping slot with the current scenario's cream
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shake : MonoBehaviour {

	public SpriteRenderer shake;
	public SpriteRenderer glassFront;
	public SpriteRenderer glassBack;
	public SpriteRenderer sirupBottom;
	public SpriteRenderer sirupTop;
	public SpriteRenderer[] toppings;

	public Sprite[] normalShakeSprites;
	public Sprite[] milkShakeSprites;
	public Sprite[] bottomSirupSprites;
	public Sprite[] topSirupSprites;
	public Sprite milkSprite;

	public void Reset() {
		if (shake.enabled) {
			shake.enabled = false;
		}
		if (glassFront.enabled) {
			glassFront.enabled = false;
		}
		if (glassBack.enabled) {
			glassBack.enabled = false;
		}
		if (sirupBottom.enabled) {
			sirupBottom.enabled = false;
		}
		if (sirupTop.enabled) {
			sirupTop.enabled = false;
		}
		for (int i = 0; i < toppings.Length; i++) {
			if (toppings[i].enabled) {
				toppings[i].enabled = false;
			}
		}
	}

	public void DoColor(int color1 = -1, int color2 = -1, int color3 = -1, int color4 = -1) {
		if (!glassFront.enabled) {
			glassFront.enabled = true;
		}
		if (!glassBack.enabled) {
			glassBack.enabled = true;
		}
		if (!shake.enabled) {
			shake.enabled = true;
		}
		// Codes 0 to 2 count as colours. Code 3 only switches to the milk-shake sprite set, and
		// any other code is ignored. After the clamp, nonEmpty is 1 when two or more colours were
		// given and 0 otherwise.
		int nonEmpty = -1;
		if (color1 >= 0 && color1 <= 2) {
			nonEmpty++;
		}
		if (color2 >= 0 && color2 <= 2) {
			nonEmpty++;
		}
		if (color3 >= 0 && color3 <= 2) {
			nonEmpty++;
		}
		if (color4 >= 0 && color4 <= 2) {
			nonEmpty++;
		}
		nonEmpty = Mathf.Clamp(nonEmpty, 0, 1);
		// Each colour adds its code plus 1, and the result is shifted by nonEmpty - 1. For
		// example, colour 0 alone gives 0, and colours 2 and 1 give 3 + 2 + 1 - 1 = 5. No colours
		// gives -1, which shows milkSprite even when a 3 was passed.
		int spriteIndex = (color1 < 0 || color1 > 2 ? 0 : color1 + 1) + (color2 < 0 || color2 > 2 ? 0 : color2 + 1) +
			(color3 < 0 || color3 > 2 ? 0 : color3 + 1) + (color4 < 0 || color4 > 2 ? 0 : color4 + 1) + nonEmpty - 1;

		if (spriteIndex != -1) {
			shake.sprite = (color1 == 3 || color2 == 3 || color3 == 3 || color4 == 3 ? milkShakeSprites : normalShakeSprites)[spriteIndex];
		} else {
			shake.sprite = milkSprite;

		}
	}

	public void DoSirup(int sirup) {
		if (!glassFront.enabled) {
			glassFront.enabled = true;
		}
		if (!glassBack.enabled) {
			glassBack.enabled = true;
		}
		if (!sirupBottom.enabled) {
			sirupBottom.enabled = true;
		}
		if (!sirupTop.enabled) {
			sirupTop.enabled = true;
		}
		// The same index selects from both arrays, so each needs an entry for every syrup value
		// passed.
		sirupBottom.sprite = bottomSirupSprites[sirup];
		sirupTop.sprite = topSirupSprites[sirup];
	}

	public void DoTopping(int topping) {
		if (!toppings[topping].enabled) {
			toppings[topping].enabled = true;
		}
		// Every topping slot gets the same cream sprite, taken from
		// GameControl.instance.actualScenario.
		toppings[topping].sprite = GameControl.instance.actualScenario.creamSprite;
	}
}
