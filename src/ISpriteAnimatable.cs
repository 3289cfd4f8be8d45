/// <summary>
/// Animatable sprite node with prev and next links; StepAnim advances by a time and returns a bool.
/// </summary>
public interface ISpriteAnimatable
{
	bool StepAnim(float time);

	ISpriteAnimatable prev { get; set; }

	ISpriteAnimatable next { get; set; }
}
