/*
 * Keeps a GUITexture or GUIText pinned to a screen corner or edge, offset by OffsetX and OffsetY
 * pixels. Update watches Screen.width and starts AdjustScale when it changes. AdjustScale picks a
 * layout from PutTo and writes pixelInset for textures or pixelOffset for texts, then positions
 * GUIText components found in children relative to the result. A change of height alone does not
 * trigger a relayout.
 */
using UnityEngine;

public class MoveGuiTexture : MonoBehaviour
	{
		public Corner PutTo;
		public float OffsetY;
		public float OffsetX;
		/// <summary>
		/// Starts at 0, so the first Update with a nonzero width runs the layout.
		/// </summary>
		private float lastScreenWidth;
		public Camera GUICamera;

		public enum Corner
		{
			LeftTop,
			RightTop,
			CenterTop,
			LeftBottomFontCentered,
			RightBottomFontCentered,
			CenterScaled,
			LeftBottom
		}

		void Update(){
			if (lastScreenWidth != Screen.width) {
				lastScreenWidth = Screen.width;
				this.StartCoroutine("AdjustScale");
			}
		}

		/// <summary>
		/// Only stores the values; they take effect the next time AdjustScale runs, which Update
		/// does only after a width change.
		/// </summary>
		public void ResetOffset(Vector2 offset)
		{
			OffsetX = offset.x;
			OffsetY = offset.y;
		}
	
		public void AdjustScale ()
		{

			switch (PutTo) {
		case Corner.RightTop:
				if (this.gameObject.guiTexture != null) {
					// Right-aligned: on a 1024x768 screen with a 64x32 texture and offsets 10,10,
					// the inset becomes x = 1024 - 64 - 10 = 950, y = 768 - 32 - 10 = 726.
					this.gameObject.guiTexture.pixelInset = new Rect((Screen.width - this.gameObject.guiTexture.pixelInset.width) - OffsetX, (Screen.height - this.gameObject.guiTexture.pixelInset.height) - OffsetY, this.gameObject.guiTexture.pixelInset.width, this.gameObject.guiTexture.pixelInset.height);
				} else if (this.gameObject.guiText != null) {
						float textX = Screen.width - OffsetX;
						// Center alignment subtracts half the rendered text width and right
						// alignment the full width, so the text's right edge lands OffsetX from
						// the screen edge.
						if (this.gameObject.guiText.alignment != TextAlignment.Left) {
							Rect textRect = this.gameObject.guiText.GetScreenRect ();
								if (this.gameObject.guiText.alignment == TextAlignment.Center) {
									textX -= textRect.width * 0.5f;
								} else {
									textX -= textRect.width;
								}

						}
						this.gameObject.guiText.pixelOffset = new Vector2 (textX, Screen.height - OffsetY);
				}
				break;
		case Corner.LeftTop:
				if (this.gameObject.guiTexture != null) {
					this.gameObject.guiTexture.pixelInset = new Rect (OffsetX, Screen.height - this.gameObject.guiTexture.pixelInset.height  - OffsetY, this.gameObject.guiTexture.pixelInset.width, this.gameObject.guiTexture.pixelInset.height);
				} else if (this.gameObject.guiText != null) {
					this.gameObject.guiText.pixelOffset = new Vector2 (OffsetX, Screen.height -OffsetY);
				}
				break;
		case Corner.CenterTop:

				if (this.gameObject.guiText != null) {
					Rect textRect = this.gameObject.guiText.GetScreenRect ();
					this.gameObject.guiText.pixelOffset = new Vector2 ((Screen.width * 0.5f) - (textRect.width * 0.5f) + OffsetX, Screen.height - OffsetY);
				} else if (this.gameObject.guiTexture != null) {
					this.gameObject.guiTexture.pixelInset = new Rect ((Screen.width * 0.5f) - ((this.gameObject.guiTexture.pixelInset.width) * 0.5f) + OffsetX, Screen.height - this.gameObject.guiTexture.pixelInset.height - OffsetY, this.gameObject.guiTexture.pixelInset.width, this.gameObject.guiTexture.pixelInset.height);
				}
				break;
		case Corner.LeftBottom:
				if (this.gameObject.guiText != null) {
					this.gameObject.guiText.pixelOffset = new Vector2 (OffsetX, OffsetY);
				} else if (this.gameObject.guiTexture != null) {
					this.gameObject.guiTexture.pixelInset = new Rect (OffsetX, OffsetY, this.gameObject.guiTexture.pixelInset.width, this.gameObject.guiTexture.pixelInset.height);
				} else if (this.gameObject.guiTexture == null) {
					// With neither component, the object is moved to the world point under the
					// given screen pixel, 0.34 units in front of GUICamera, which must be
					// assigned.
					this.gameObject.transform.position = GUICamera.ScreenToWorldPoint (new Vector3 (OffsetX, OffsetY, 0.34f));
				}
				break;
		case Corner.LeftBottomFontCentered:
				if (this.gameObject.guiText != null) {
					Rect textRect = this.gameObject.guiText.GetScreenRect ();
					this.gameObject.guiText.pixelOffset = new Vector2 (OffsetX - (textRect.width * 0.5f), OffsetY);
				} else if (this.gameObject.guiTexture == null) {
					this.gameObject.transform.position = GUICamera.ScreenToWorldPoint (new Vector3 (OffsetX, OffsetY, 0.34f));
				}
				break;
			case Corner.RightBottomFontCentered:

				if (this.gameObject.guiTexture != null) {
					this.gameObject.guiTexture.pixelInset = new Rect ((Screen.width - this.gameObject.guiTexture.pixelInset.width) - OffsetX, OffsetY, this.gameObject.guiTexture.pixelInset.width, this.gameObject.guiTexture.pixelInset.height);
				} else if (this.gameObject.guiText != null) {
					Rect textRect = this.gameObject.guiText.GetScreenRect ();
					this.gameObject.guiText.pixelOffset = new Vector2 ((Screen.width - textRect.width) - OffsetX, OffsetY);
				}
				break;
			case Corner.CenterScaled:
				if (this.gameObject.guiTexture != null) {
					// Stretches the texture to fill the screen minus a margin on each side: 1024
					// wide with OffsetX 20 gives width 1024 - 40 = 984.
					this.gameObject.guiTexture.pixelInset = new Rect (OffsetX, OffsetY, Screen.width - OffsetX * 2, Screen.height - OffsetY * 2);
				}
				break;
		
			}

			// Child texts are laid out after the switch so they read the position computed above.
			Component[] childTexts = this.gameObject.GetComponentsInChildren (typeof(GUIText));
			foreach (GUIText gt in childTexts) {
				if (this.gameObject.guiTexture != null) {
					Rect textRect = gt.GetScreenRect ();
					// Centers the child horizontally over the texture and places it below the
					// texture's top edge by its own z times its text height, less 2 pixels.
					gt.pixelOffset = new Vector2 ((this.gameObject.guiTexture.pixelInset.x + this.gameObject.guiTexture.pixelInset.width * 0.5f) - textRect.width * 0.5f, this.gameObject.guiTexture.pixelInset.y + this.gameObject.guiTexture.pixelInset.height - ((gt.transform.position.z * textRect.height) - 2));
				} else if (this.gameObject.guiText != null) {
					// Over a text, the child copies the parent's string and sits 2 pixels right of
					// and 2 pixels below the parent's offset.
					gt.text = this.gameObject.guiText.text;
					gt.pixelOffset = new Vector2 ((this.gameObject.guiText.pixelOffset.x + 2), this.gameObject.guiText.pixelOffset.y - 2);
				}
			}
	
	}
}
