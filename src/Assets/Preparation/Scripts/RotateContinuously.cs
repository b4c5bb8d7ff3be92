/*
 * Spins the object about one local axis, picked by Axis, at RotationsPerMinute.
 */
using UnityEngine;

public class RotateContinuously : MonoBehaviour
{
  public float RotationsPerMinute = 10.0f;
  public RotationAxis Axis = RotationAxis.Y;

  // Update is called once per frame.
  void Update()
  {
    // One rpm is 360 degrees per 60 s, which is 6 degrees per second, so 10 rpm turns 60 degrees
    // each second, scaled by frame time.
    float amount = 6.0f * RotationsPerMinute * Time.deltaTime;
    switch ( Axis )
    {
    case RotationAxis.X:
      transform.Rotate( amount, 0.0f, 0.0f );
      break;
    case RotationAxis.Y:
      transform.Rotate( 0.0f, amount, 0.0f );
      break;
    case RotationAxis.Z:
      transform.Rotate( 0.0f, 0.0f, amount );
      break;
    }
  }
}
