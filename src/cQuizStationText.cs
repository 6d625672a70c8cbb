/*
 * Writes a route name and a station name into two UI text fields.
 */
using UnityEngine;

public class cQuizStationText : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Text m_RouteName;
    [SerializeField] private UnityEngine.UI.Text m_StationName;

    public void SetText(string routeName, string stationName)
    {
        m_RouteName.text = routeName;
        m_StationName.text = stationName;
    }
}
