/*
 * Pushes one colour from the active colour set onto the UI or camera targets wired into this
 * component. Adjust picks the set (the current module's preset when there is one, otherwise the
 * global settings' active set) and copies its six colours with Alpha forced in. Then, for each bit
 * set in ColorPreset, it writes the colour chosen by ColorFlag into the matching target property.
 * It runs on enable, on inspector edits and on every fifth LateUpdate, so changes to ColorFlag,
 * Alpha or the colour mode reach the targets within a few frames without an explicit call.
 */
using System;
using DuloGames.UI;
using NorveZo.Systems;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
    /// <summary>
    /// Runs the lifecycle methods in the editor as well, so targets take on the palette while a
    /// scene is edited and not only in play mode.
    /// </summary>
    [ExecuteInEditMode]
    public class ColorPresetSet : SerializedMonoBehaviour
    {
        /// <summary>
        /// Bit mask of targets to write, and bits may be combined. For example Image |
        /// SelectableNormal (1 | 64 = 65) recolours both the graphic and the selectable's normal
        /// state in one pass.
        /// </summary>
        public EColorPreset ColorPreset;
        /// <summary>
        /// Which one of the six set colours is written; the same choice applies to every target
        /// selected by ColorPreset.
        /// </summary>
        public EColorFlag ColorFlag;

        /// <summary>
        /// Replaces the alpha of every colour taken from the set, so the set's own alpha values
        /// never reach the targets.
        /// </summary>
        [Range(0, 1)]
        public float Alpha = 1;
        
        /// <summary>
        /// Each target below is optional; Adjust skips any that is null, so one component can drive
        /// only a graphic, only a selectable, and so on.
        /// </summary>
        [SerializeField] private UIHighlightTransition _highlight;
        [SerializeField] private Graphic _graphic;
        [SerializeField] private Selectable _selectable;
        [SerializeField] private Camera _camera;

        /// <summary>
        /// Counts LateUpdate calls between refreshes. It is reset to 0 after each Adjust, so it
        /// stays in 0..4 between calls.
        /// </summary>
        private int frame;

        private void LateUpdate()
        {
            // Starting from 0, calls one to four only increment the counter and the fifth reaches
            // 5 % 5 == 0, so Adjust runs on every fifth frame rather than each one.
            frame++;
            if (frame % 5 == 0)
            {
                frame = 0;
                Adjust();
            }
        }

        /// <summary>
        /// Applying at once on enable and on inspector changes keeps a target from showing stale
        /// colours for up to four frames.
        /// </summary>
        private void OnEnable() => Adjust();
        private void OnValidate() => Adjust();

        /// <summary>
        /// Only stores the new flag. Targets change on the next Adjust, which at the latest is the
        /// fifth LateUpdate from now, or at once if the component is re-enabled.
        /// </summary>
        public void SwitchColorFlag(EColorFlag colorFlag)
        {
            ColorFlag = colorFlag;
        }

        /// <summary>
        /// Each member is a distinct bit so values can be OR-ed; None (0) selects no target.
        /// </summary>
        [Flags]
        public enum EColorPreset
        {
            None = 0,
            Image = 1 << 0,
            HighlightNormal = 1 << 1,
            HighlightHighlighted = 1 << 2,
            HighlightSelected = 1 << 3,
            HighlightPressed = 1 << 4,
            HighlightActive = 1 << 5,
            SelectableNormal = 1 << 6,
            SelectableHighlighted = 1 << 7,
            SelectableSelected = 1 << 8,
            SelectablePressed = 1 << 9,
            CameraBackground = 1 << 10,
        }
        
        /// <summary>
        /// A plain enum, not flags: exactly one value is chosen, and each maps to the set field of
        /// the same name.
        /// </summary>
        public enum EColorFlag
        {
            Primary,
            Secondary,
            Additional,
            Good,
            Bad,
            Text
        }

        /// <summary>
        /// Resolves the colour set, prepares alpha-adjusted copies and writes them into each
        /// selected target. Returns without touching anything when no set is found.
        /// </summary>
        private void Adjust()
        {
            ColorSet set = null;
            // The module preset wins only when the whole chain from AppSystems down to
            // CurrentModule.ColorPreset is non-null; any null link falls back to the global
            // settings.
            if (AppSystems.Instance != null && 
                AppSystems.Instance.DataSystem != null &&
                AppSystems.Instance.DataSystem.CurrentModule != null &&
                AppSystems.Instance.DataSystem.CurrentModule.ColorPreset != null)
            {
                set = AppSystems.Instance.DataSystem.CurrentModule.ColorPreset;
            }
            else
            {
                // The global set depends on the stored colour mode and on whether an override is
                // active; see ColorPresetSettings.ActiveColorSet.
                set = ColorPresetSettings.Instance.ActiveColorSet;
            }

            // A null set means neither source has one configured, so the targets keep their
            // current colours.
            if (set == null)
            {
                return;
            }
            
            // Color is a struct, so these are copies, and changing their alpha below leaves the
            // ColorSet asset untouched.
            var primaryColor = set.PrimaryColor;
            var secondaryColor = set.SecondaryColor;
            var additionalColor = set.AdditionalColor;
            var textColor = set.TextColor;
            var goodColor = set.GoodColor;
            var badColor = set.BadColor;

            // Forcing the same alpha on all six keeps the choice of ColorFlag from changing
            // opacity. With Alpha 0.5, every target gets half opacity whatever alpha the set
            // stores.
            primaryColor.a = Alpha;
            secondaryColor.a = Alpha;
            additionalColor.a = Alpha;
            textColor.a = Alpha;
            goodColor.a = Alpha;
            badColor.a = Alpha;

            // Each block tests one bit of ColorPreset and the presence of its target, then maps
            // ColorFlag to a colour. A ColorFlag value outside the six named cases writes nothing.
            if (ColorPreset.HasFlagFast(EColorPreset.Image) && _graphic != null)
            {
                switch (ColorFlag)
                {
                    case EColorFlag.Primary:
                        _graphic.color = primaryColor;
                        break;
                    case EColorFlag.Secondary:
                        _graphic.color = secondaryColor;
                        break;
                    case EColorFlag.Additional:
                        _graphic.color = additionalColor;
                        break;
                    case EColorFlag.Text:
                        _graphic.color = textColor;
                        break;
                    case EColorFlag.Good:
                        _graphic.color = goodColor;
                        break;
                    case EColorFlag.Bad:
                        _graphic.color = badColor;
                        break;
                }
            }

            // Sets Camera.backgroundColor; the forced Alpha travels with it as for every other
            // target.
            if (ColorPreset.HasFlagFast(EColorPreset.CameraBackground) && _camera != null)
            {
                switch (ColorFlag)
                {
                    case EColorFlag.Primary:
                        _camera.backgroundColor = primaryColor;
                        break;
                    case EColorFlag.Secondary:
                        _camera.backgroundColor = secondaryColor;
                        break;
                    case EColorFlag.Additional:
                        _camera.backgroundColor = additionalColor;
                        break;
                    case EColorFlag.Text:
                        _camera.backgroundColor = textColor;
                        break;
                    case EColorFlag.Good:
                        _camera.backgroundColor = goodColor;
                        break;
                    case EColorFlag.Bad:
                        _camera.backgroundColor = badColor;
                        break;
                }
            }

            // The highlight blocks only write the transition's colour fields; nothing visible
            // changes until Refresh runs after the last of them.
            if (ColorPreset.HasFlagFast(EColorPreset.HighlightNormal) && _highlight != null)
            {
                switch (ColorFlag)
                {
                    case EColorFlag.Primary:
                        _highlight.m_NormalColor = primaryColor;
                        break;
                    case EColorFlag.Secondary:
                        _highlight.m_NormalColor = secondaryColor;
                        break;
                    case EColorFlag.Additional:
                        _highlight.m_NormalColor = additionalColor;
                        break;
                    case EColorFlag.Text:
                        _highlight.m_NormalColor = textColor;
                        break;
                    case EColorFlag.Good:
                        _highlight.m_NormalColor = goodColor;
                        break;
                    case EColorFlag.Bad:
                        _highlight.m_NormalColor = badColor;
                        break;
                }
            }
            
            if (ColorPreset.HasFlagFast(EColorPreset.HighlightHighlighted) && _highlight != null)
            {
                switch (ColorFlag)
                {
                    case EColorFlag.Primary:
                        _highlight.m_HighlightedColor = primaryColor;
                        break;
                    case EColorFlag.Secondary:
                        _highlight.m_HighlightedColor = secondaryColor;
                        break;
                    case EColorFlag.Additional:
                        _highlight.m_HighlightedColor = additionalColor;
                        break;
                    case EColorFlag.Text:
                        _highlight.m_HighlightedColor = textColor;
                        break;
                    case EColorFlag.Good:
                        _highlight.m_HighlightedColor = goodColor;
                        break;
                    case EColorFlag.Bad:
                        _highlight.m_HighlightedColor = badColor;
                        break;
                }
            }
            
            // The blocks are independent, so several highlight states can receive the same colour
            // in one pass, for example HighlightNormal | HighlightPressed.
            if (ColorPreset.HasFlagFast(EColorPreset.HighlightPressed) && _highlight != null)
            {
                switch (ColorFlag)
                {
                    case EColorFlag.Primary:
                        _highlight.m_PressedColor = primaryColor;
                        break;
                    case EColorFlag.Secondary:
                        _highlight.m_PressedColor = secondaryColor;
                        break;
                    case EColorFlag.Additional:
                        _highlight.m_PressedColor = additionalColor;
                        break;
                    case EColorFlag.Text:
                        _highlight.m_PressedColor = textColor;
                        break;
                    case EColorFlag.Good:
                        _highlight.m_PressedColor = goodColor;
                        break;
                    case EColorFlag.Bad:
                        _highlight.m_PressedColor = badColor;
                        break;
                }
            }
            
            if (ColorPreset.HasFlagFast(EColorPreset.HighlightSelected) && _highlight != null)
            {
                switch (ColorFlag)
                {
                    case EColorFlag.Primary:
                        _highlight.m_SelectedColor = primaryColor;
                        break;
                    case EColorFlag.Secondary:
                        _highlight.m_SelectedColor = secondaryColor;
                        break;
                    case EColorFlag.Additional:
                        _highlight.m_SelectedColor = additionalColor;
                        break;
                    case EColorFlag.Text:
                        _highlight.m_SelectedColor = textColor;
                        break;
                    case EColorFlag.Good:
                        _highlight.m_SelectedColor = goodColor;
                        break;
                    case EColorFlag.Bad:
                        _highlight.m_SelectedColor = badColor;
                        break;
                }
            }
            
            // HighlightActive writes m_ActiveColor, a field separate from the m_SelectedColor set
            // just above.
            if (ColorPreset.HasFlagFast(EColorPreset.HighlightActive) && _highlight != null)
            {
                switch (ColorFlag)
                {
                    case EColorFlag.Primary:
                        _highlight.m_ActiveColor = primaryColor;
                        break;
                    case EColorFlag.Secondary:
                        _highlight.m_ActiveColor = secondaryColor;
                        break;
                    case EColorFlag.Additional:
                        _highlight.m_ActiveColor = additionalColor;
                        break;
                    case EColorFlag.Text:
                        _highlight.m_ActiveColor = textColor;
                        break;
                    case EColorFlag.Good:
                        _highlight.m_ActiveColor = goodColor;
                        break;
                    case EColorFlag.Bad:
                        _highlight.m_ActiveColor = badColor;
                        break;
                }
            }

            // Runs whenever a highlight component is assigned, even if ColorPreset has no
            // highlight bits, so the transition re-applies its state colours once per Adjust.
            if (_highlight != null)
            {
                _highlight.Refresh();
            }

            if (_selectable != null)
            {
                // Selectable.colors returns a ColorBlock copy, so the edits below go into this
                // local value.
                var colors = _selectable.colors;
                
                if (ColorPreset.HasFlagFast(EColorPreset.SelectableNormal) && _selectable != null)
                {
                    switch (ColorFlag)
                    {
                        case EColorFlag.Primary:
                            colors.normalColor = primaryColor;
                            break;
                        case EColorFlag.Secondary:
                            colors.normalColor = secondaryColor;
                            break;
                        case EColorFlag.Additional:
                            colors.normalColor = additionalColor;
                            break;
                        case EColorFlag.Text:
                            colors.normalColor = textColor;
                            break;
                        case EColorFlag.Good:
                            colors.normalColor = goodColor;
                            break;
                        case EColorFlag.Bad:
                            colors.normalColor = badColor;
                            break;
                    }
                }
                
                if (ColorPreset.HasFlagFast(EColorPreset.SelectableHighlighted) && _selectable != null)
                {
                    switch (ColorFlag)
                    {
                        case EColorFlag.Primary:
                            colors.highlightedColor = primaryColor;
                            break;
                        case EColorFlag.Secondary:
                            colors.highlightedColor = secondaryColor;
                            break;
                        case EColorFlag.Additional:
                            colors.highlightedColor = additionalColor;
                            break;
                        case EColorFlag.Text:
                            colors.highlightedColor = textColor;
                            break;
                        case EColorFlag.Good:
                            colors.highlightedColor = goodColor;
                            break;
                        case EColorFlag.Bad:
                            colors.highlightedColor = badColor;
                            break;
                    }
                }
                
                // SelectablePressed is applied before SelectableSelected despite its higher bit;
                // the order has no effect because each block writes a different ColorBlock field.
                if (ColorPreset.HasFlagFast(EColorPreset.SelectablePressed) && _selectable != null)
                {
                    switch (ColorFlag)
                    {
                        case EColorFlag.Primary:
                            colors.pressedColor = primaryColor;
                            break;
                        case EColorFlag.Secondary:
                            colors.pressedColor = secondaryColor;
                            break;
                        case EColorFlag.Additional:
                            colors.pressedColor = additionalColor;
                            break;
                        case EColorFlag.Text:
                            colors.pressedColor = textColor;
                            break;
                        case EColorFlag.Good:
                            colors.pressedColor = goodColor;
                            break;
                        case EColorFlag.Bad:
                            colors.pressedColor = badColor;
                            break;
                    }
                }
                
                if (ColorPreset.HasFlagFast(EColorPreset.SelectableSelected) && _selectable != null)
                {
                    switch (ColorFlag)
                    {
                        case EColorFlag.Primary:
                            colors.selectedColor = primaryColor;
                            break;
                        case EColorFlag.Secondary:
                            colors.selectedColor = secondaryColor;
                            break;
                        case EColorFlag.Additional:
                            colors.selectedColor = additionalColor;
                            break;
                        case EColorFlag.Text:
                            colors.selectedColor = textColor;
                            break;
                        case EColorFlag.Good:
                            colors.selectedColor = goodColor;
                            break;
                        case EColorFlag.Bad:
                            colors.selectedColor = badColor;
                            break;
                    }
                }

                // Writing the block back is what applies the edits; without it the edited copy
                // would be discarded. It is written even when no Selectable bit is set, which
                // leaves the colours as they were.
                _selectable.colors = colors;
            }
        }
    }
}
