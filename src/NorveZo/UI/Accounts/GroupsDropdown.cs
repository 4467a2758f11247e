/*
 * Keeps a dropdown of the logged-in user's groups in step with the data system's current group.
 * Refresh rebuilds the options from the web system's groups when groups arrive, when the current
 * group changes, or when the pointer enters the dropdown. It hides the dropdown when there are no
 * options. _originals holds the full group names in option order, and SetCurrentGroup maps a
 * selected index back through them to a key in GroupNames. The last chosen index is static, so
 * every instance shares it and it outlives any one instance.
 */
using NorveZo.Systems;
using NorveZo.Systems.Web;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.UI;
using Utils;

namespace NorveZo.UI.Accounts
{
    public class GroupsDropdown : SerializedMonoBehaviour, IPointerEnterHandler
    {
        private static int _lastValue;

        private TMP_Dropdown _dropdown;

        private void Awake()
        {
            AppSystems.Instance.WebSystem.OnGetGroups += Refresh;
            AppSystems.Instance.DataSystem.GroupChange += Refresh;
            Refresh();

            // Reapplies the remembered selection after Refresh. It does nothing when the index is
            // outside _originals.
            SetCurrentGroup(_lastValue);
        }

        private void OnDestroy()
        {
            AppSystems.Instance.WebSystem.OnGetGroups -= Refresh;
            AppSystems.Instance.DataSystem.GroupChange -= Refresh;
        }

        public void OnValueChanged(int i)
        {
            _lastValue = i;
            SetCurrentGroup(i);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            Refresh();
        }

        private void SetCurrentGroup(int i)
        {
            var webSystem = AppSystems.Instance.WebSystem;
            if (!_originals.IsIndexInRange(i))
            {
                return;
            }
            // Option i and _originals[i] were added together in Refresh, so the index maps to the
            // full, untrimmed name that GroupNames is looked up by.
            string key = _originals[i];
            if (webSystem.GroupNames != null)
            {
                // When the name is missing, TryGetValue leaves result at its default, and that
                // default is set as the current group.
                webSystem.GroupNames.TryGetValue(key, out var result);
                AppSystems.Instance.DataSystem.SetCurrentGroup(result);
            }
            else
            {
                AppSystems.Instance.DataSystem.SetCurrentGroup(new EntityKeyWrapper());
            }
        }

        private void Refresh()
        {
            if (_dropdown == null)
            {
                _dropdown = GetComponent<TMP_Dropdown>();
            }

            if (_originals == null)
            {
                _originals = new List<string>(); 
            }

            var webSystem = AppSystems.Instance.WebSystem;
            _originals.Clear();
            _dropdown.options.Clear();
            // Falls back to the remembered index unless a group matches the data system's current
            // group. For example, if the third group listed is current, defaultIndex becomes 2.
            var defaultIndex = _lastValue;
            if (webSystem.IsLoggedIn)
            {
                var i = 0;
                if (webSystem.Groups != null)
                {
                    foreach (var pair in webSystem.Groups)
                    {
                        var full = pair.Value.GroupName;
                        _originals.Add(full);
                        var name = full.Substring(0, full.Length - 6).Trim();
                        _dropdown.options.Add(new TMP_Dropdown.OptionData(name));
                        if (AppSystems.Instance.DataSystem.CurrentGroup == pair.Key)
                        {
                            defaultIndex = i;
                        }
                        i++;
                    }
                }
            }

            if (_dropdown.options.Count > 0)
            {
                _dropdown.gameObject.SetActive(true);
                // Setting value and calling RefreshShownValue updates the caption. SetCurrentGroup
                // then pushes the same choice to the data system.
                _dropdown.value = defaultIndex;
                _dropdown.RefreshShownValue();
                SetCurrentGroup(defaultIndex);
            }
            else
            {
                // With no options, because the user is logged out or has no groups, the dropdown
                // is hidden and the current group is reset to an empty key.
                _dropdown.gameObject.SetActive(false);
                AppSystems.Instance.DataSystem.SetCurrentGroup(new EntityKeyWrapper());
            }
        }
        private List<string> _originals;
    }
}
