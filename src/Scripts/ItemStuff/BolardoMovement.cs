/*
 * Moves an object back and forth between `init` and `end` at `speed`, spinning `spikes`, but only
 * in the Game state. Start and SetInfoVector derive the one-way time and offset vector that Update
 * interpolates along; OnEnable resumes from the current position. The path is packed into a
 * Vector3 of axis flag, start and end coordinate.
 */
using UnityEngine;

public class BolardoMovement : Parseable
{
    public float speed;
    public float rotateSpeed;

    public Transform init, end, spikes;

    float _distance;
    float _time;
    float _currentTime;
    Vector3 _vector;
    Vector3 _initPosition;
    bool _going = true;

    // Use this for initialization
    void Start()
    {
        _distance = (init.position - end.position).magnitude;
        // Time for one leg, e.g. 6 units apart at speed 2 gives 3 seconds.
        _time = _distance / speed;

        _vector = end.position - init.position;
    }
    private void OnEnable()
    {
        _initPosition = transform.position;

        // Starts the outgoing leg as far along as the current position lies from init, e.g.
        // halfway gives half of _time.
        _currentTime = _time * Mathf.InverseLerp(0, (end.position - init.position).magnitude, (init.position - _initPosition).magnitude);
        _distance = 0;
        _going = true;
    }

    void Update()
    {
        if (Singleton<GameManager>.Instance.GetState() != State.Game) return;

        spikes.Rotate(0, 0, Time.deltaTime * rotateSpeed);

        _currentTime += Time.deltaTime;

        if (_going)
        {
            float t = _currentTime / _time;

            if (t >= 1)
            {
                transform.position = end.position;

                _going = false;
                _currentTime = 0;
            }
            else
            {
                transform.position = init.position + _vector * t;
            }
        }
        else
        {
            float t = _currentTime / _time;

            if (t >= 1)
            {
                transform.position = init.position;

                _going = true;
                _currentTime = 0;
            }
            else
            {
                // The return leg reuses t from 0 to 1, walking back from end to init.
                transform.position = init.position + _vector * (1 - t);
            }
        }
    }

    public override void SetInfoVector(Vector3 infoVector)
    {
        var cachePos = transform.localPosition;

        // Positive x marks a horizontal path: y and z become the x of init and end, with the other
        // coordinates taken from this object's local position.
        if (infoVector.x > 0)
        {
            cachePos.x = infoVector.y;
            init.localPosition = cachePos;
            cachePos.x = infoVector.z;
            end.localPosition = cachePos;
        }
        else
        {
            cachePos.y = infoVector.y;
            init.localPosition = cachePos;
            cachePos.y = infoVector.z;
            end.localPosition = cachePos;
        }

        _distance = (init.position - end.position).magnitude;
        _time = _distance / speed;

        _vector = end.position - init.position;
    }

    public override Vector3 GetInfoVector()
    {
        float rotation = 0;
        float boxPos = 0;
        float endBoxPos = 0;

        // 1 when the path is wider than tall, else -1, the flag SetInfoVector reads.
        rotation = Mathf.Abs(end.position.x - init.position.x) > Mathf.Abs(end.position.y - init.position.y) ? 1 : -1;

        if (rotation > 0)
        {
            boxPos = init.localPosition.x;
            endBoxPos = end.localPosition.x;
        }
        else
        {
            boxPos = init.localPosition.y;
            endBoxPos = end.localPosition.y;
        }

        return new Vector3(rotation, boxPos, endBoxPos);
    }
}
