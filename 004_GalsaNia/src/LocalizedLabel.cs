/*
 * Attaches translated text to a UI Text component. On Awake it fetches the ILocalization service
 * and the Text, then passes the Text, a text selector, the label's current text and the parameters
 * as a dictionary to GetStringLazyInit. UpdateParams edits or appends a LocaParameter and requests
 * the translation again.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Services;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LocaParameter
{
    public string key;
    public string defaultValue;
    public LocaParameter(string key, string defaultValue)
    {
        this.key = key;
        this.defaultValue = defaultValue;
    }
}

public class LocalizedLabel : MonoBehaviour
{
    private ILocalization _loca;
    private Text _label;

    public List<LocaParameter> Parameters;
    private void Awake()
    {
        _loca = ServiceLocator.Instance.GetService<ILocalization>();
        _label = GetComponent<Text>();
        RefreshTranslation();
    }

    public void RefreshTranslation()
    {
        _loca.GetStringLazyInit(_label, (label) => label.text, _label.text, convertParamsToDict());
    }

    private Dictionary<string, string> convertParamsToDict()
    {
        // The result stays null when there are no parameters, and duplicate keys make
        // Dictionary.Add throw ArgumentException.
        Dictionary<string, string> parameters = null;
        if (Parameters != null && Parameters.Count > 0)
        {
            parameters = new Dictionary<string, string>();
            foreach (var locaParameter in Parameters)
            {
                    parameters.Add(locaParameter.key, locaParameter.defaultValue);

            }
        }
        return parameters;
    }

    public void UpdateParams(string key, string value)
    {
        bool isFound = false;

        // Parameters must not be null here; every entry with a matching key is updated, and a new
        // entry is appended only when none matched.
        foreach (var param in  Parameters)
        {
            if(param.key == key)
            {
                param.defaultValue = value;
                isFound = true;
            }
        }

        if(!isFound)
        {
            LocaParameter param = new LocaParameter(key, value);
            Parameters.Add(param);
        }

        RefreshTranslation();
    }
}
