/*
 * Shows or hides a tooltip object and runs a list of validators against a text provider.
 * OverrideShow locks visibility until ClearOverride is called. With reparenting on, a shown
 * tooltip moves under the TooltipRoot singleton and is drawn last. Update then keeps it where its
 * old parent would place it, and hiding returns it to the cached parent and local position.
 */
using NorveZo.UI.Validation;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using Utils;

namespace NorveZo.UI
{
    public class Tooltip
    : SerializedMonoBehaviour
    {
        [OdinSerialize]
        public ITextProvider Provider;

        [OdinSerialize]
        public IValidateCondition[] Validators;

        [SerializeField]
        GameObject _tooltip;

        [SerializeField]
        bool _reparent = false;

        /// <summary>
        /// The original parent and local position, kept so the tooltip can follow its old place and
        /// later return to it.
        /// </summary>
        Transform cacheParent;
        Vector3 cacheLocalPos;
        /// <summary>
        /// While this is set, Show calls are ignored, so only OverrideShow changes visibility.
        /// </summary>
        bool overrideShow;
        bool shown;

        void Update()
        {
            if (_reparent && shown)
            {
                var pos = cacheParent.TransformPoint(cacheLocalPos);
                _tooltip.transform.position = pos;
            }
        }

        public void OverrideShow(bool show)
        {
            overrideShow = true;
            Internal_Show(show);
        }

        public void ClearOverride()
        {
            overrideShow = false;
        }

        public void ValidateFromUI()
        {
            ValidateAll();
        }

        public bool ValidateAll()
        {
            // Every validator runs even after one fails. A missing provider or validator list
            // counts as valid.
            bool correct = true;

            if (Validators != null && Provider != null)
            {
                foreach (var item in Validators)
                {
                    if (!item.Validate(Provider))
                    {
                        correct = false;
                    }
                }
            }

            return correct;
        }

        public void Show(bool show)
        {
            if (overrideShow)
            {
                return;
            }

            Internal_Show(show);
        }

        void Internal_Show(bool show)
        {
            // Handling revealing blocking stuff in z-fight.
            if (_reparent)
            {
                if (show)
                {
                    // The parent is recorded only while it is not TooltipRoot, so showing twice
                    // keeps the original one.
                    if (_tooltip.transform.parent != Singleton<TooltipRoot>.Instance.transform)
                    {
                        cacheParent = _tooltip.transform.parent;
                        cacheLocalPos = _tooltip.transform.localPosition;
                    }

                    _tooltip.transform.SetParent(Singleton<TooltipRoot>.Instance.transform);
                    _tooltip.transform.SetAsLastSibling();
                }
                else if (cacheParent != null)
                {
                    _tooltip.transform.SetParent(cacheParent);
                    _tooltip.transform.localPosition = cacheLocalPos;
                }
            }

            _tooltip.SetActive(show);
            // Validation runs again each time visibility changes.
            ValidateAll();

            // The rebuild runs at the end of the frame through a coroutine on ThreadSync's
            // instance.
            Utils.Utils.RebuildCanvas(_tooltip, show);

            shown = show;
        }
    } // Tooltip
} // NorveZo.UI
