/*
 * Toggles a set of GameObjects between shown and hidden on random timers, fading their renderers'
 * alpha and switching their colliders. Start wraps each configured object in a BlinkItem record
 * holding its timer, random interval and the shader to restore. FixedUpdate advances every record,
 * flips its state when the interval runs out and hands it to ProcessFadeInOut, which steps the
 * alpha once per tick until the fade finishes. Colliders switch at the moment of the flip, while
 * the visible fade follows over later ticks.
 */
using UnityEngine;
using System.Collections;

public class BlinkVisualizationController : MonoBehaviour {
	public GameObject [] BlinkItems;
	public float MinInterval = 2;
	public float MaxInterval = 4;
	public float FadeSpeed = 2;
	Shader TransparentShader;
	ArrayList BlinkItemsList = new ArrayList ();
	void Start () {
		TransparentShader = Shader.Find ("Transparent/Diffuse");
		foreach (GameObject Item in BlinkItems) {
			BlinkItem NewItem = new BlinkItem ();
			NewItem.Item = Item;
			NewItem.Interval = Random.Range (MinInterval, MaxInterval);
			NewItem.DefaultAlpha = 1;
			// The shader restored after a fade-in comes from the root object's renderer and is
			// applied to every child renderer; without a root renderer "Diffuse" is used.
			if (Item.renderer) {
				NewItem.DefaultShader = Item.renderer.material.shader;
			} else {
				NewItem.DefaultShader = Shader.Find("Diffuse");
			}
			BlinkItemsList.Add (NewItem);
		}
	}

	void FixedUpdate () {
		for (int I = 0; I < BlinkItemsList.Count; I++) {
			BlinkItem Item = (BlinkItem)BlinkItemsList [I];
			if (Item.Item) {
				// Each record keeps its own timer, so with an interval of 3 the item flips once 3
				// seconds have accumulated and then draws a fresh interval.
				if ((Item.Timer += Time.deltaTime) >= Item.Interval) {
					Item.Timer = 0;
					Item.Interval = Random.Range (MinInterval, MaxInterval);
					Item.IsEnabled = !Item.IsEnabled;
					Item.FadeDone = false;
					foreach (Collider C in Item.Item.GetComponentsInChildren<Collider>())
						C.enabled = Item.IsEnabled;
				}
				ProcessFadeInOut (Item);
			}
		}
	}

	private void ProcessFadeInOut (BlinkItem Item) {
		if (!Item.FadeDone) {
			float Speed = Time.deltaTime * FadeSpeed;
			// Stays true only if every renderer with a colour has reached its target alpha; any
			// renderer still mid-fade clears it, so the fade runs again next tick.
			bool TakesMoreShow = true;
			foreach (Renderer r in Item.Item.GetComponentsInChildren<Renderer>()) {
				// Renderers whose material has no _Color are skipped and do not hold up
				// completion.
				if (!r.material.HasProperty ("_Color"))
					continue;
				// Particle renderers keep their own shader; all other renderers switch to the
				// transparent shader while fading.
				if (r.particleSystem == null)
					r.material.shader = TransparentShader;
				if (Item.IsEnabled) {
					r.enabled = true;
					Color NewColor = new Color (r.material.color.r, r.material.color.g, r.material.color.b, r.material.color.a + Speed);
					r.material.color = NewColor;
					// Alpha is clamped to DefaultAlpha (always 1 here) and the original shader is
					// put back once fully visible.
					if (NewColor.a >= Item.DefaultAlpha) {
						NewColor.a = Item.DefaultAlpha;
						r.material.color = NewColor;
						if (r.particleSystem == null)
							r.material.shader = Item.DefaultShader;
					} else {
						r.material.color = NewColor;
						TakesMoreShow = false;
					}
				} else {
					Color NewColor = new Color (r.material.color.r, r.material.color.g, r.material.color.b, r.material.color.a - Speed);
					// A renderer whose alpha reaches zero is disabled, so the hidden item draws
					// nothing.
					if (NewColor.a <= 0) {
						NewColor.a = 0;
						r.enabled = false;
						r.material.color = NewColor;
						Item.FadeDone = true;
					} else {
						r.enabled = true;
						r.material.color = NewColor;
						TakesMoreShow = false;
					}
				}
			}
			if (TakesMoreShow)
				Item.FadeDone = true;
		}
	}
}

/// <summary>
/// Per-object blink state; IsEnabled starts true, so the first flip fades the object out.
/// </summary>
class BlinkItem {
	public GameObject Item;
	public float Timer;
	public float Interval;
	public bool IsEnabled = true;
	public Shader DefaultShader;
	public float DefaultAlpha;
	public bool FadeDone;
}
