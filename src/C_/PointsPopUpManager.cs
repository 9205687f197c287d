/*
 * Shows floating "+N" score popups at cans hit, driven by CanHitManager's static events. Each
 * handler takes a popup from GetFreePointHitCan, moves it 0.5 units along -z from the can and
 * starts its animation. A popup counts as free again once its Animation stops playing, so the pool
 * grows only while more popups overlap than it already holds.
 */
using UnityEngine;
using System.Collections.Generic;

public class PointsPopUpManager : MonoBehaviour
{
    public GameObject _PointsPrefab;
    
    private Transform m_COTransform;

    /// <summary>
    /// Pool of popups; entries are never removed, only reused once idle.
    /// </summary>
    private List<PointData> m_vPointsContainer = new List<PointData>();


    private void Awake()
    {
        // Cached so that new popups can be parented under this manager.
        m_COTransform = transform;

        CanHitManager.EventHitCorrectCan += EvHitCorrectCan;
        CanHitManager.EventHitCanInSlowMotion += EvHitCanInSlowMotion;
    }

    private void OnDestroy()
    {
        CanHitManager.EventHitCorrectCan -= EvHitCorrectCan;
        CanHitManager.EventHitCanInSlowMotion -= EvHitCanInSlowMotion;
    }

    private void EvHitCorrectCan(CharCan coCan, int nPoints, int nMultiplier, int nCharIndex)
    {
        PointData coPointPopUp = GetFreePointHitCan();

        coPointPopUp.Position = coCan.Position + new Vector3(0, 0, -0.5f);
        // Shown value is the 1-based letter position times the multiplier, e.g. index 2 with
        // multiplier 3 shows "+9".
        coPointPopUp.Play((nCharIndex + 1) * nMultiplier);
    }

    private void EvHitCanInSlowMotion(CharCan coCan, int nPoints, int nMultiplier, int nCanPoints)
    {
        PointData coPointPopUp = GetFreePointHitCan();
        
        coPointPopUp.Position = coCan.Position + new Vector3(0, 0, -0.5f);
        coPointPopUp.Play(nCanPoints);
    }

    private PointData GetFreePointHitCan()
    {
        // Linear scan returns the first idle popup; if all are animating, a new one is created and
        // kept in the pool.
        for (int i = 0; i < m_vPointsContainer.Count; i++)
        {
            if (m_vPointsContainer[i].IsPlaying() == false)
            {
                return m_vPointsContainer[i];
            }
        }

        PointData coPoint = new PointData(_PointsPrefab, m_COTransform);

        m_vPointsContainer.Add(coPoint);

        return coPoint;
    }


    private class PointData
    {
        private GameObject m_GO;
        private Transform m_COTransform;
        private TextMesh m_COText;
        private Animation m_COAnimation;


        public PointData (GameObject goPrefab, Transform coParent)
        {
            // The prefab must carry both an Animation and a TextMesh, because Play and IsPlaying
            // use them directly.
            m_GO = (GameObject)Instantiate(goPrefab);
            m_COAnimation = m_GO.GetComponent<Animation>();
            m_COTransform = m_GO.transform;
            m_COTransform.parent = coParent;
            m_COText = m_GO.GetComponent<TextMesh>();
        }

        public void Play(int nPoints)
        {
            m_COText.text = "+" + nPoints;
            m_COAnimation.Play();
        }

        public bool IsPlaying()
        {
            return m_COAnimation.isPlaying;
        }

        public Vector3 Position
        {
            get { return m_COTransform.position; }
            set { m_COTransform.position = value; }
        }
    }
}
