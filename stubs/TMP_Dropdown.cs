// Stand-in for TextMesh Pro's dropdown: its options and the caption that it shows.
using System.Collections.Generic;

namespace TMPro;

public class TMP_Dropdown : UnityEngine.Component
{
    public readonly List<string> options = new();
    public int value;
    public string caption;
    public void ClearOptions() => options.Clear();
    public void AddOptions(List<string> options) => this.options.AddRange(options);
    public void RefreshShownValue() => caption = options[value];
}
