/*
 * Sets its text mesh to a fixed message at Start.
 */
using UnityEngine;
using ZalviZo;

public class TeamLeagueDisplayController : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh m_textMesh;

    // Use this for initialization
    void Start()
    {
        m_textMesh.text = "Currently Unknown..";
    }
}
