/*
 * Moves and zooms an orthographic camera rig so every registered tracker transform stays in view,
 * and fades a sky backdrop as the view widens. Other objects add and remove their transforms
 * through AddRemoveTracker. Each FixedUpdate drops destroyed entries, eases the orthographic size
 * toward the largest tracker offset plus padding, and eases the rig toward the centre of the
 * trackers' bounding box. CamShake nudges the camera's local position, and the same step eases it
 * back to zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraControl : MonoBehaviour {
    public Camera cam;
    public GameObject bobScale;
    public GameObject sky;
    public SpriteRenderer[] skySprites;
    public float camSize;

    [Range(0.0f, 1.0f)]
    public float camDamp;           //szybkoœæ dzwonienia kamerki
    [Range(0.0f, 1.0f)]
    public float zoomDamp;          //szybkoœæ zoomu
    public float camMinSize;        //najmniejszy rozmiar kamerki
    public float camPadding;        //odleg³oœæ od krawêdzi kamery

    public List<Transform> trackers = new List<Transform>();

    private void Awake()
    {
        // The sky is spawned at the camera's x and y at depth 100, and its sprites are kept for
        // fading.
        GameObject skyInstantiated = Instantiate(sky, new Vector3(cam.transform.position.x, cam.transform.position.y, 100), cam.transform.rotation);
        skySprites = skyInstantiated.GetComponentsInChildren<SpriteRenderer>();

        ClearTrackers();
    }

    private void Start()
    {
        if(bobScale != null)
        {
            bobScale.SetActive(false);
        }
    }

    private void FixedUpdate()
    {
        // Entries for destroyed objects compare equal to null and are dropped here, so
        // PlayersAvgPos has a first entry whenever Count is above zero.
        trackers.RemoveAll(item => item == null);

        if(trackers.Count > 0)
        {
            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, CalculateZoom(trackers) + camPadding, zoomDamp);

            transform.position = Vector3.Lerp(transform.position, PlayersAvgPos(trackers), camDamp);
        }

        cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, new Vector3(0, 0, cam.transform.localPosition.z), camDamp);

        // camSize is how far the orthographic size exceeds 25, capped at 5, and the sky alpha is 1
        // minus camSize/5: size 27.5 gives alpha 0.5 and size 30 or more hides the sky. At 25 or
        // below the colour is left as it was.
        camSize = Mathf.Clamp(cam.orthographicSize - 25, 0, 5);

        if (camSize > 0)
        {
            Color col = new Color(1, 1, 1, 1 - camSize / 5);
            for (int i = 0; i < skySprites.Length; i++)
                skySprites[i].color = col;
        }

    }

    float CalculateZoom(List<Transform> _trackers)
    {
        float greatestDistX = 0;

        float x = 0;
        float y = 0;

        for (int i = 0; i < _trackers.Count; i++)
        {
            if(_trackers[i] != null)
            {
                // The horizontal offset is divided by aspect to match orthographicSize, which is
                // half the view height: at aspect 16/9 a tracker 16 units sideways counts as 9.
                // Offsets are measured from the rig's current position.
                x = Mathf.Abs(_trackers[i].position.x - transform.position.x) / cam.aspect;
                y = Mathf.Abs(_trackers[i].position.y - transform.position.y);

                if (x > y && x > greatestDistX)
                    greatestDistX = x;
                else if (y > x && y > greatestDistX)
                    greatestDistX = y;
            }
        }

        // Returning camMinSize minus padding makes the size exactly camMinSize once the caller
        // adds camPadding.
        if(greatestDistX + camPadding < camMinSize)
        {
            return camMinSize - camPadding;
        }
        else
        {
            return greatestDistX;
        }
    }

    Vector3 PlayersAvgPos(List<Transform> _trackers)
    {
        float left = _trackers[0].position.x;
        float right = _trackers[0].position.x;
        float bottom = _trackers[0].position.y;
        float top = _trackers[0].position.y;

        for (int i = 0; i < _trackers.Count; i++)
        {
            if(_trackers[i] != null)
            { 
                if (left > _trackers[i].position.x)
                    left = _trackers[i].position.x;
                if (right < _trackers[i].position.x)
                    right = _trackers[i].position.x;

                if (bottom > _trackers[i].position.y)
                    bottom = _trackers[i].position.y;
                if (top < _trackers[i].position.y)
                    top = _trackers[i].position.y;
            }
        }

        // This is the centre of the bounding box, not the mean, so a tight cluster of trackers
        // does not pull the view away from a lone one.
        float x = (left + right) / 2;
        float y = (bottom + top) / 2;

        return new Vector3(x, y, 0);
    }

    public void AddRemoveTracker(bool _add, Transform _tracker)
    {
        if (_add)
        {
            trackers.Add(_tracker);
        }
        else
        {
            Transform result = trackers.Find(item => item.GetInstanceID() == _tracker.GetInstanceID());
            trackers.Remove(result);
        }
    }

    public void ClearTrackers()
    {
        trackers.Clear();
    }

    public void CamShake(float _intensity)
    {
        // Offsets add up across calls, and FixedUpdate eases them back at camDamp.
        cam.transform.localPosition += new Vector3(Random.Range(-_intensity, _intensity), Random.Range(-_intensity, _intensity), 0);
    }
}
