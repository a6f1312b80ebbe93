using UnityEngine;

namespace Ui.MainMenu {
    /// <summary>
    /// One prompt of a lobby slot, showing the play prompt, play, back or nothing.
    /// </summary>
    public class Button : MonoBehaviour {
        public Sprite playPromptSprite;
        public Sprite playSprite;
        public Sprite backSprite;

        private SpriteRenderer spriteRenderer;

        private void Awake() {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public void SetPlayPrompt() {
            spriteRenderer.sprite = playPromptSprite;
        }

        public void SetPlay() {
            spriteRenderer.sprite = playSprite;
        }

        public void SetBack() {
            spriteRenderer.sprite = backSprite;
        }

        public void SetEmpty() {
            spriteRenderer.sprite = null;
        }
    }
}
