/*
 * Applies a jittered wind acceleration to this object's Cloth. A new value is chosen every
 * mRandomizePitch frames, starting from a random counter so that separate cloths do not change on
 * the same frame.
 */
using UnityEngine;

public class ClothWind : MonoBehaviour
{
    [SerializeField]
    UnityEngine.Vector3 mWindVector;

    [SerializeField, Range(0, 1)]
    float mRandomizeIntensity;

    [SerializeField, Range(1, 100)]
    int mRandomizePitch;

    Cloth mCloth;

    int mCounter;

    private void Start()
    {
        mCloth = gameObject.GetComponent<Cloth>();
        if ( mCloth )
        {
            mCloth.externalAcceleration = RandomizedWindVector();
        }
        mCounter = Random.Range(0, mRandomizePitch);
    }

    private void Update()
    {
        if (mCloth == null)
        {
            return;
        }

        mCounter++;
        if ( mCounter < mRandomizePitch )
        {
            return;
        }
        mCounter = 0;
        mCloth.externalAcceleration = RandomizedWindVector();
    }

    private Vector3 RandomizedWindVector()
    {
        // A single random draw shifts all three axes equally, within plus or minus half the
        // intensity. With intensity 0.4, a wind component of 2 ranges from 1.8 to 2.2.
        return mWindVector - Vector3.one * mRandomizeIntensity * 0.5f + Vector3.one * mRandomizeIntensity * Random.Range(0f, 1f);
    }
}
