using UnityEngine;

namespace Ui.MainMenu {
    /// <summary>
    /// The character of a lobby slot; keeps the sprite paths that the slot's player data takes.
    /// </summary>
    public class Character : MonoBehaviour {
        public string spritePath;
        public string victorySpritePath;

        private SpriteRenderer spriteRenderer;

        private void Awake() {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public void SetSprite(string spritePath, string victorySpritePath) {
            this.spritePath = spritePath;
            this.victorySpritePath = victorySpritePath;
            spriteRenderer.sprite = Resources.Load<Sprite>(spritePath);
        }

        public void EnableSprite() {
            spriteRenderer.enabled = true;
        }

        public void DisableSprite() {
            spriteRenderer.enabled = false;
        }
    }
}
