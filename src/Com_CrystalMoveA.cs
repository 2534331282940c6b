/*
 * Each frame, this places the "Particle" object at the live particle positions, offset from the
 * parent. Once no particles remain, it eases "To" toward "Target" and "Particle" toward "To". When
 * their heights meet, it hides "Particle" and shows "LightFrameB". MoveLightPos must be called
 * before Start, because Start copies TargetPos onto Target only once.
 */
using UnityEngine;
using DG.Tweening;
using System.Xml.Serialization;

public class Com_CrystalMoveA : MonoBehaviour 
{
    float speed = 6.5f;
    GameObject LightMove;

    ParticleSystem m_System;
    ParticleSystem.Particle[] m_Particles;

    GameObject Target;
    GameObject To;
    bool ToMove;
    GameObject LightFrame;
    void Start () 
    {
        speed = 6.5f;
        LightMove = GameObjectUtil.FindChildGameObjectByName(this.transform.parent.gameObject, "Particle");
        Target = GameObjectUtil.FindChildGameObjectByName(this.transform.parent.gameObject, "Target");
        To = GameObjectUtil.FindChildGameObjectByName(this.transform.parent.gameObject, "To");
        m_System = GetComponent<ParticleSystem>();
        int count = m_System.GetParticles(m_Particles);
        m_System.SetParticles(m_Particles, count);
        LightFrame = GameObjectUtil.FindChildGameObjectByName(this.transform.parent.gameObject, "LightFrameB");
        GameObjectUtil.SetGobjActive(LightFrame, false);
        Target.transform.position = TargetPos;
    }

    void InitializeIfNeeded()
    {
        if (m_System == null)
            m_System = GetComponent<ParticleSystem>();

        // The buffer is grown to maxParticles so GetParticles can return every live particle.
        if (m_Particles == null || m_Particles.Length < m_System.maxParticles)
            m_Particles = new ParticleSystem.Particle[m_System.maxParticles];
    }

    void Update()
    {
        InitializeIfNeeded();
        int count = m_System.GetParticles(m_Particles);
        for (int i = 0; i < count; i++)
        {
            // Each pass overwrites the position, so the last particle wins. The offset adds 0.1 up
            // and 0.1 right, so a particle at (1,2,0) under a parent at the origin gives
            // (1.1,2.1,0).
            LightMove.transform.position = m_Particles[i].position + this.transform.parent.position + Vector3.up * 0.1f + Vector3.left * -0.1f;
            GameObjectUtil.SetGobjActive(LightMove, true);
        }
        // The move phase starts only after emission has ended and the light has been shown at
        // least once.
        if (ToMove == false && count == 0 && LightMove.activeSelf)
            ToMove = true;
        if (ToMove)
        {
            // The Lerp factor is speed times deltaTime, so at 60 fps each frame covers about 11%
            // of the remaining gap and never quite arrives. That is why the height check below
            // uses a tolerance.
            To.transform.position = Vector3.Lerp(To.transform.position, Target.transform.position, speed * Time.deltaTime);
        }
        if (LightMove.activeSelf)
        {
            LightMove.transform.position = Vector3.Lerp(LightMove.transform.position, To.transform.position, speed * Time.deltaTime);
        }
        // Only y is compared, within 0.005 either way, so x may still differ when this fires.
        if (LightMove.transform.position.y + 0.005 >= To.transform.position.y && LightMove.transform.position.y - 0.005 <= To.transform.position.y)
        {
            GameObjectUtil.SetGobjActive(LightMove, false);
            ToMove = false;
            if (!LightFrame.activeSelf)
                GameObjectUtil.SetGobjActive(LightFrame, true);
        }
    }

    Vector3 TargetPos;
    /// <summary>
    /// Only Start reads TargetPos, so a call made after Start does not move Target.
    /// </summary>
    public void MoveLightPos(Vector3 Pos)
    {
        TargetPos = Pos;
    }
}
