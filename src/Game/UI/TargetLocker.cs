/*
 * Shows a lock-on marker that follows a target on screen with its distance from the sender. Init
 * must run first to cache the cursors, their colors and the canvas transform. Show fades the
 * cursors in from an offset and fades in the text. Hide fades everything out and then deactivates
 * the object, while InstantHide does so at once. While Active, Update repositions the marker every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Game.UI
{
	public class TargetLocker : MonoBehaviour
	{
		private const float SHOW_SPEED = 1f;

		[SerializeField] Text distance = null;
		[SerializeField] Transform cursorsParent = null;
		static readonly Vector3 SHOW_POSITION = new Vector3(0, 0, 0);
		static readonly Vector3 HIDE_POSITION = new Vector3(-30, 30, 0);
		static readonly Vector3 positionCorrection = new Vector3(0,0.4f,0);

		public bool Active
		{
			get;
			private set;
		}

		Image[] cursors;
		RectTransform _myTransform;
		DestroyableObject _target;
		DestroyableObject _sender;
		RectTransform _canvasTransform;
		Sequence _showSequence;
		Color _showColor;
		Color _hideColor;
		Color _showTextColor;
		Color _hideTextColor;

		public void Init(DestroyableObject sender)
		{
			_myTransform = GetComponent<RectTransform>();
			cursors = cursorsParent.GetComponentsInChildren<Image>();
			// Show and hide colors come from the first cursor's authored color, with alpha set to
			// 0 for hiding, and every cursor gets them.
			_showColor = cursors[0].color;
			_hideColor = cursors[0].color;
			_hideColor.a = 0;

			_showTextColor = distance.color;
			_hideTextColor = distance.color;
			_hideTextColor.a = 0;

			_sender = sender;
			_canvasTransform = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
		}

		public void Show(DestroyableObject target)
		{
			// The previous sequence is killed so that an interrupted Show or Hide does not keep
			// tweening the same colors.
			if (_showSequence != null)
				_showSequence.Kill();
			_target = target;
			Active = true;
			_showSequence = DOTween.Sequence();

			distance.color = _hideTextColor;
			// The text fade is appended, and each cursor's move and fade are joined to it, so all
			// of them run together over SHOW_SPEED seconds.
			_showSequence.Append(distance.DOColor(_showTextColor, SHOW_SPEED));
			for (int i = 0; i < cursors.Length; i++) {
				cursors[i].color = _hideColor;
				cursors[i].rectTransform.anchoredPosition = HIDE_POSITION;
				_showSequence.Join(cursors[i].rectTransform.DOAnchorPos(SHOW_POSITION, SHOW_SPEED));
				_showSequence.Join(cursors[i].DOColor(_showColor, SHOW_SPEED));
			}
			gameObject.SetActive(true);
			_showSequence.Play();
			Refresh();
		}

		public void Hide()
		{
			if (_showSequence != null)
				_showSequence.Kill();
			_showSequence = DOTween.Sequence();

			for (int i = 0; i < cursors.Length; i++) {
				if (i == 0)
					_showSequence.Append(cursors[i].DOColor(_hideColor, SHOW_SPEED / 2f));
				else
					_showSequence.Join(cursors[i].DOColor(_hideColor, SHOW_SPEED / 2f));
			}

			_showSequence.Join(distance.DOColor(_hideTextColor, SHOW_SPEED / 2f));

			_showSequence.OnComplete(() =>
			{
				gameObject.SetActive(false);
			});
			// Active turns false at once, so Update stops tracking during the fade-out and the
			// marker stays where it was.
			Active = false;
		}

		public void InstantHide()
		{
			if (_showSequence != null)
				_showSequence.Kill();
			for (int i = 0; i < cursors.Length; i++) {
				cursors[i].color = _hideColor;
			}
			distance.color = _hideTextColor;
			gameObject.SetActive(false);
			Active = false;
		}

		void Update()
		{
			if (!Active)
				return;
			Refresh();
		}

		void Refresh()
		{
			float dist = (_sender.Center - _target.Center).magnitude;
			// The offset lifts the marker 0.4 units above the target's center.
			_myTransform.anchoredPosition = GetScreenPosition(_target.Center + positionCorrection);
			distance.text = dist.ToString("F0") + " m";
		}

		private Vector2 GetScreenPosition(Vector3 position)
		{
		   var p = Camera.main.WorldToScreenPoint(position);
		   // A point behind the camera is parked at (-100, -100), off screen.
		   if(p.z < 0)
				return - 100 * Vector2.one;
			// Screen pixels are divided by the canvas scale to get canvas units. For example, x
			// 400 at scale 0.5 becomes 800.
			float posX = p.x / _canvasTransform.localScale.x;
			float posY = p.y / _canvasTransform.localScale.y;
			return new Vector2 (posX, posY);
		}
	}
}
