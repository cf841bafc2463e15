using UnityEngine;

/// <summary>
/// Moves smoothly toward the target plus offset, with a fixed rotation.
/// </summary>
public class CameraFollow : MonoBehaviour {
    [SerializeField] private Transform target;  // El objetivo a seguir
    [SerializeField] private Vector3 offset;    // El desplazamiento de la cámara con respecto al objetivo
    [SerializeField] private Vector3 rotation;
    [SerializeField] private float smoothSpeed = 0.125f;  // La velocidad de suavizado de la cámara

    private void Awake()
    {
        // With no target in the inspector, the scene's ball is followed.
        if(target == null){
            target = FindObjectOfType<Ball>().transform;
        }
    }
    private void FixedUpdate() {
            // Calcula la posición deseada de la cámara
            transform.rotation = Quaternion.Euler(rotation);
            Vector3 desiredPosition = target.position + offset;

            // Suaviza el movimiento de la cámara utilizando la interpolación lineal
            Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed);
            transform.position = smoothedPosition;
        
    }

    public void SetActiveTransform(Transform t){
        target = t;
    }
}
