/*
 * Wraps one UISprite, showing a named sprite or hiding the sprite for a null or empty name. When
 * the wrapped sprite is null, both calls do nothing.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class ItemIcon
    {
        public ItemIcon(UISprite spr)
        {
            _iconSprite = spr;
        }

        public UISprite IconSprite
        {
            get
            {
                return _iconSprite;
            }
            private set
            {
                _iconSprite = value;
            }
        }

        /// <summary>
        /// The sprite is re-enabled here because an earlier SetNull call may have disabled it.
        /// Subclasses can override both methods.
        /// </summary>
        public virtual void SetSprite(string sprName)
        {
            if (string.IsNullOrEmpty(sprName))
            {
                SetNull();
                return;
            }

            if (null != _iconSprite)
            {
                _iconSprite.enabled = true;
                _iconSprite.spriteName = sprName;
            }
        }

        public virtual void SetNull()
        {
            if (null != _iconSprite)
            {
                _iconSprite.enabled = false;
                return;
            }
        }

        UISprite _iconSprite = null;
    }
}
