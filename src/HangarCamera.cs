/*
 * Orbits the hangar camera around a pivot. Dragging turns the pivot, and on release the remaining
 * speed settles into a steady spin around the vertical axis. Named presets move the camera and the
 * pivot there with 1-second tweens. Init records the start pose and moves to the HalfRight preset,
 * which sets the preset that Update and OnDrag read, so Init has to run before them. While a
 * preset tween plays, Update does nothing, and a preset with LockRotation stops both dragging and
 * spinning.
 */
using System;
using Default.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class HangarCamera : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private Transform RotatePoint;
    [SerializeField] private Transform CameraTransform;
    [SerializeField] private float Acceleration = 0.01f;
    [SerializeField] private float MaxSpeed = 20;
    [SerializeField] private float RotateSpeed = 2;
    [SerializeField] private float MinAngleX = -20;
    [SerializeField] private float MaxAngleX = 20;
    [SerializeField] private float DragKoef = 0.1f;
    [SerializeField] private float CameraSize = 0.2f;
    [SerializeField] private float MinDistance = 2;
    [SerializeField] private CameraPositionParams[] CameraPositions;

    /// <summary>
    /// Rotation speed in degrees per second added to the pivot's euler angles; x turns around the x
    /// axis and y around the vertical axis.
    /// </summary>
    private Vector3 _rotateVelocity = Vector3.zero;
    /// <summary>
    /// True from pointer down to pointer up.
    /// </summary>
    private bool _isUse = false;
    private float _rotateVelositySign;
    private float _cameraDistance;
    private Vector3 _cameraBasePosition;

    private Sequence _movePositionSequence;
    /// <summary>
    /// Set by OnDrag and cleared by the next Update, which tells Update whether the held pointer
    /// moved since the last frame.
    /// </summary>
    private bool _dragged;
    private CameraPositionParams _currentCameraPositionParams = null;

    public void Init()
    {
        _cameraDistance = (RotatePoint.position - CameraTransform.position).magnitude;
        _cameraBasePosition = CameraTransform.localPosition;
        _dragged = false;
        
        MovePosition(CameraPositionType.HalfRight);
    }
    
    void Update()
    {
        if (_movePositionSequence != null && _movePositionSequence.IsActive())
            return;

        if (_currentCameraPositionParams.LockRotation)
        {
            _rotateVelocity = Vector3.zero;
            CollisionCheck();
            return;
        }
        
        // After release, x velocity falls by Acceleration each frame until it stops, while y
        // velocity is pulled toward RotateSpeed in its current direction. With Acceleration 0.01
        // and RotateSpeed 2, a y velocity of 5 drops by 0.01 per frame until it is within 0.01 of
        // 2, then snaps to 2. Mathf.Sign(0) is 1, so a stopped pivot starts spinning at +2.
        if (!_isUse)
        {
            if (Mathf.Abs(_rotateVelocity.x) > Acceleration)
                _rotateVelocity.x -= Acceleration * Mathf.Sign(_rotateVelocity.x);
            else 
                _rotateVelocity.x = 0;

            _rotateVelositySign = Mathf.Sign(_rotateVelocity.y);
            if (Mathf.Abs(_rotateVelocity.y - RotateSpeed * _rotateVelositySign) > Acceleration)
                _rotateVelocity.y -= Acceleration * Mathf.Sign(_rotateVelocity.y - RotateSpeed * _rotateVelositySign);
            else 
                _rotateVelocity.y = RotateSpeed * _rotateVelositySign;
        
            RotatePoint.localEulerAngles += _rotateVelocity * Time.unscaledDeltaTime;
            CheckAngle();
            CollisionCheck();
        }
        else if (!_dragged)
        {
            // While the pointer is held still, velocity halves each frame, so pausing before
            // release removes most of the inertia.
            _rotateVelocity *= 0.5f;
        }
        else
        {
            _dragged = false;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_currentCameraPositionParams.LockRotation)
            return;

        Vector3 delta;
        // Vertical pointer movement turns around x and horizontal movement turns around y. The
        // amount is scaled by DragKoef over the screen width, so the same fraction of the screen
        // turns the same amount: 100 px on a 1000 px screen with DragKoef 0.1 gives 0.01.
        delta = new Vector3(-eventData.delta.y, eventData.delta.x) * DragKoef / Screen.width;

        if (delta.magnitude > MaxSpeed)
        {
            // Limits the rotation per drag event to MaxSpeed degrees and keeps its direction.
            delta *= MaxSpeed / delta.magnitude;
        }

        RotatePoint.localEulerAngles += delta;
        CheckAngle();
        CollisionCheck();
        // Velocity blends the old value and this frame's speed in degrees per second so inertia
        // follows the last drags. Unscaled time, as in Update, keeps it finite while Time.timeScale
        // is 0.
        _rotateVelocity = _rotateVelocity * 0.5f + delta * 0.5f * (1 / Time.unscaledDeltaTime);

        _dragged = true;
    }

    private void CheckAngle()
    {
        // localEulerAngles reads back in the 0 to 360 range, so it goes through
        // Utils.NormolizedAngle before x is clamped to MinAngleX..MaxAngleX. The y and z angles
        // are not limited.
        Vector3 angle = RotatePoint.localEulerAngles;
        angle = Utils.NormolizedAngle(angle);
        if (angle.x < MinAngleX)
        {
            angle.x = MinAngleX;
        }
        else if (angle.x > MaxAngleX)
        {
            angle.x = MaxAngleX;
        }

        RotatePoint.localEulerAngles = angle;
    }

    private void CollisionCheck()
    {
        
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _isUse = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _isUse = false;
    }

    public void MovePosition(CameraPositionType positionType)
    {
        // The previous move stops where it is, so a new preset starts from the current pose.
        if (_movePositionSequence != null)
            _movePositionSequence.Kill(false);

        for (var i = 0; i < CameraPositions.Length; i++)
        {
            var cameraPosition = CameraPositions[i];
            // Only the first preset with this type is used. If none matches, nothing moves and the
            // previous preset stays current.
            if (cameraPosition.Type != positionType) continue;
            
            _movePositionSequence = DOTween.Sequence();
            _movePositionSequence
                .Append(DOTween.To(() => _cameraBasePosition, 
                    x =>
                    {
                        _cameraBasePosition = x;
                        CameraTransform.localPosition = _cameraBasePosition;
                    }, 
                    cameraPosition.CameraPosition, 1)
                );
            // Join runs the camera rotation and the pivot move and rotation in parallel with the
            // position, all over 1 second.
            _movePositionSequence.Join(CameraTransform.DOLocalRotate(cameraPosition.CameraRotation, 1));
            _movePositionSequence.Join(RotatePoint.DOLocalMove(cameraPosition.PointPosition, 1));
            _movePositionSequence.Join(RotatePoint.DOLocalRotate(cameraPosition.PointRotation, 1));
            _movePositionSequence.Play();

            // Set at the start of the tween, so the new LockRotation takes effect once the tween
            // ends and Update resumes.
            _currentCameraPositionParams = cameraPosition;

            break;
        }
    }

    public enum CameraPositionType
    {
        Center,
        Left,
        Right,
        TopLeft,
        TopRight,
        HalfLeft,
        HalfRight
    }
    
    /// <summary>
    /// Preset set in the Inspector: camera local position and rotation plus pivot local position
    /// and rotation. LockRotation turns off dragging and the automatic spin at this preset.
    /// </summary>
    [Serializable]
    public class CameraPositionParams
    {
        public CameraPositionType Type;
        public Vector3 CameraPosition;
        public Vector3 CameraRotation;
        public Vector3 PointPosition;
        public Vector3 PointRotation;
        public bool LockRotation;
    }
}
