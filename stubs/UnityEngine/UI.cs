// Stand-in for the Unity engine (no Unity here): Unity UI, Unity events and TextMesh Pro; the parts keep state, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public Transition transition = Transition.ColorTint;

        public bool IsActive() => enabled && gameObject.activeInHierarchy;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// In this stub every colour here starts as zero, whereas Unity's Button starts with the
        /// default colour block, which is white for the normal colour.
        /// </summary>
        public ColorBlock colors;
        public AnimationTriggers animationTriggers = new AnimationTriggers();
        public SpriteState spriteState;
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
        public Sprite disabledSprite;
    }

    [Serializable]
    public class AnimationTriggers
    {
        public string normalTrigger = "Normal";
        public string highlightedTrigger = "Highlighted";
        public string pressedTrigger = "Pressed";
        public string disabledTrigger = "Disabled";
    }

    public class Image : Behaviour
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        public Sprite sprite;
        public Color color = Color.white;
        public Material material;
        public Type type;
        public bool fillCenter = true;
        public bool fillClockwise = true;
        public int fillOrigin;
        public FillMethod fillMethod = FillMethod.Radial360;
        public bool preserveAspect;
    }
}

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        LowerCase = 8,
        UpperCase = 16,
        SmallCaps = 32,
        Strikethrough = 64
    }

    public class TMP_FontAsset : UnityEngine.Object { }

    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public TMP_FontAsset font;
        public float fontSize = 36f;
        public float fontSizeMin = 18f;
        public float fontSizeMax = 72f;
        public bool enableAutoSizing;
        public Color color = Color.white;
        public Material fontSharedMaterial;
        public FontStyles fontStyle;
    }
}
