/*
 * Keeps the start rotation of new particles opposite to a followed object's z rotation.
 */
using UnityEngine;

public class ParticleFollowRotate : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _particleSystem;
    [SerializeField]
    private Transform _followObject;

    private void Awake()
    {
        if (_particleSystem == null)
        {
            _particleSystem = GetComponent<ParticleSystem>();
        }

        // With no particle system or target, the object is deactivated, so Update never runs
        // without both references.
        if (_particleSystem == null || _followObject == null)
        {
            this.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        ParticleSystem.MainModule Main = _particleSystem.main;
        // For example, a target z angle of 90° gives -π/2 ≈ -1.571 rad.
        Main.startRotationMultiplier = -_followObject.eulerAngles.z * Mathf.Deg2Rad;
    }

    private void LateUpdate()
    {
    }
}
