using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
public class CameraZoom : MonoBehaviour
{
    public GameObject target;
    public float zoomTime = 1f;     //Tiempo durando la visualización del zoom
    public float slowTimeScale = 0.15f;    //Que tanto se ralentiza el tiempo
    public float destinationZoom = 3f;  //Zoom que queremos alcanzar
    public float scaleTime = 0.3f;    //Tiempo que damos al timeScale para ir desde el normal al ralentizado (ajustar en funcion del minimo en el que lo pongamos)

    private Vector3 _moveSpeed;
    private float _zoomSpeed;
    private float _scaleTimeSpeed;      //Para controlar la velocidad con la que cambia el timeScale

    private Camera _camera;
    private Transform _playerTransform;

    private Vector3 _initZoomPosition;
    private float _originalZoom;

    private float _currentTime;

    private bool _isActive;

    private Vector3 _posActualCam;
    private UnityEngine.Events.UnityAction onComplete;  // Método que lanzar cuando acaba el método

    void Start()
    {
        //Should get the camera.
        _camera = this.gameObject.GetComponent<Camera>();


        _playerTransform = SemiSingleton<PlayerManager>.Instance.transform;

        _originalZoom = _camera.orthographicSize;
               
        _isActive = false;

        _zoomSpeed = 0f;
        _scaleTimeSpeed = 0f;

        Time.timeScale = 1f;
    }

    public void Zoom(UnityEngine.Events.UnityAction callback = null)
    {
        _isActive = true;
        onComplete = callback;

        _camera.gameObject.GetComponent<CameraController>().isActive = false;             //Desactivamos el movimiento normal de la cámara que sigue al player

        _zoomSpeed = (_camera.orthographicSize - destinationZoom) / zoomTime;     //Calculamos la velocidad a la que acercarnos al zoom final
        _initZoomPosition = _camera.transform.position;  //Guardamos la posición inicial de la cámara (es desde donde va a zoomear)
        _posActualCam = _initZoomPosition;

        _currentTime = 0f;

        Time.timeScale = slowTimeScale;   //Cambiamos el timeScale
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
        
    }

    void Update()
    {
        if(_isActive)
        {
            if (_camera.orthographicSize > destinationZoom)
            {
                _camera.orthographicSize -= _zoomSpeed * Time.unscaledDeltaTime;    //Acercamos el zoom

                _currentTime += Time.unscaledDeltaTime;
                if(_currentTime > zoomTime)
                    _currentTime = zoomTime;

                //Lerpeamos la posicion de la cámara desde la posición inicial (menos zoom) a donde estará el jugador cuando termine el movimiento
                _posActualCam.x = Mathf.Lerp(_initZoomPosition.x, _playerTransform.position.x, _currentTime/zoomTime);
                _posActualCam.y = Mathf.Lerp(_initZoomPosition.y, _playerTransform.position.y, _currentTime/zoomTime);
                _camera.transform.position = _posActualCam;
                
                //Control de que no salte por el zoom yendo hacia atras
                if (_camera.orthographicSize < destinationZoom)
                {
                    _camera.orthographicSize = destinationZoom;
                }
            }
            else
            {
                _isActive = false;

                _camera.orthographicSize = destinationZoom;
                _camera.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, -10f);

                Time.timeScale = 1f;              //Ponemos el timeScale de vuelta a normal cuando el zoom se ha terminado
                Time.fixedDeltaTime = Time.timeScale * 0.02f;

                if (onComplete != null) {
                    onComplete();  // Método lanzado
                }

            }

        }
        
    }

    public void Reset()
    {
        _camera.orthographicSize = _originalZoom;

        _camera.gameObject.GetComponent<CameraController>().isActive = true;

        Time.timeScale = 1f;
        Time.fixedDeltaTime = Time.timeScale * 0.02f;

        
    }

    public void ZoomToBossLvl(Vector3 posEnd, float zoomEnd, float time)
    {
        StartCoroutine(Zomming(posEnd, zoomEnd, time));
    }

    IEnumerator Zomming(Vector3 posEnd, float zoomEnd, float time) {

        float elapsedTime = 0f;
        float speed = (zoomEnd - _camera.orthographicSize) / time;     //Calculamos la velocidad a la que acercarnos al zoom final

        _camera.gameObject.GetComponent<CameraController>().isActive = false;             //Desactivamos el movimiento normal de la cámara que sigue al player

        while (elapsedTime < time)
        {
            elapsedTime += Time.deltaTime;
            _camera.orthographicSize += Time.deltaTime * speed;

            yield return 0;
            
        }
        _camera.orthographicSize = zoomEnd;
        _camera.gameObject.GetComponent<CameraController>().isActive = true;
    }

}
