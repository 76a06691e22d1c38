/*
 * Serializable record for one cloud: speed, two objects, starting local position.
 */
using UnityEngine;

[System.Serializable]
public class Cloud {
    public float m_MoveSpeed;
    public GameObject m_Cloud;
    public GameObject m_CloudFollower;
    public Vector3 m_OriginalLocalPos;
}
