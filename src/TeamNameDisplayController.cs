using UnityEngine;
using ZalviZo;

/// <summary>
/// Displays the team name.
/// </summary>
public class TeamNameDisplayController : MonoBehaviour
{
    /// <summary>
    /// Set only once in Start, so later team name changes are not shown.
    /// </summary>
    [SerializeField]
    private tk2dTextMesh m_textMesh;
    
    // Use this for initialization
    void Start()
    {
        m_textMesh.text = TeamManager.Instance.TeamName;
    }
}
