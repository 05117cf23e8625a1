using UnityEngine;

/// <summary>
/// One downloaded native ad: its image, where it came from, and its zero-based place in the
/// "exit" list.
/// </summary>
public class NativeInfoBlock {
	public string imageUrl;
	public Sprite image;
	public int index;
	public bool isShow;

	/// <summary>
	/// Releases the image: the sprite and its texture.
	/// </summary>
	public void dispose(){
		if (image != null) {
			Object.Destroy (image.texture);
			Object.Destroy (image);
		}
		image = null;
	}
}
