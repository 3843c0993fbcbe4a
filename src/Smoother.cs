/*
 * Moving average of the last N Vector3 samples, kept in a ring buffer. Each Add overwrites the
 * oldest slot and returns the mean.
 */
using UnityEngine;

public class Smoother {
    private int _mNumTimesteps;
    public int NumTimesteps {
        get { return _mNumTimesteps; }
        // Setting the size discards all samples and resets the write index and the count.
        set {
            _mNumTimesteps = value;
            _mValues = new Vector3[_mNumTimesteps];
            currentIndex = 0;
            ctr = 0;
        }
    }

    private Vector3[] _mValues;
    private int currentIndex;
    private int ctr;

    public Smoother() {
        NumTimesteps = 10;
    }

    public Smoother(int numTimesteps) {
        NumTimesteps = numTimesteps;
    }

    public Vector3 Add(Vector3 newValue) {
        _mValues[currentIndex] = newValue;
        currentIndex++;
        if(currentIndex >= _mNumTimesteps) {
            currentIndex = 0;
        }
        ctr = Mathf.Min(_mNumTimesteps, ctr + 1);
        return SmoothedValue();
    }

    public Vector3 SmoothedValue() {
        Vector3 value = new Vector3();
        foreach(Vector3 v in _mValues) {
            value += v;
        }
        // Unused slots hold zero vectors, so the full sum divided by the count is still the mean:
        // adding (3,0,0) and (1,0,0) to a buffer of size 10 gives (2,0,0).
        return value / ctr;
    }
}
