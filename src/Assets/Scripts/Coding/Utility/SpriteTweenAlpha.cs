/*
 * Fades a SpriteRenderer's alpha as a UITweener, optionally destroying the object when the tween
 * ends.
 */
using UnityEngine;

public class SpriteTweenAlpha : UITweener 
{
	public SpriteRenderer sprite;

	[Range(0f, 1f)] public float from;
	[Range(0f, 1f)] public float to;
	public bool destroyOnFinish = false;

	protected override void OnUpdate(float factor, bool isFinished) {
		Color c = sprite.color;
		// Only alpha changes; Lerp clamps factor to 0..1.
		c.a = Mathf.Lerp(from, to, factor);
		sprite.color = c;
		if (isFinished && destroyOnFinish) {
			Destroy(gameObject);
		}
	}
}
