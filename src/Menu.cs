using UnityEngine;

public class Menu : MonoBehaviour
{
	private Animator _animator;
	private CanvasGroup _canvasGroup;

	public bool IsOpen
	{
		get { return _animator.GetBool("IsOpen"); }
		set { _animator.SetBool("IsOpen", value); }
	}

	public void Awake()
	{
		_animator = GetComponent<Animator>();
		_canvasGroup = GetComponent<CanvasGroup>();

		var rectTransform = GetComponent<RectTransform>();
		rectTransform.offsetMin = rectTransform.offsetMax = new Vector2(0, 0);
	}

	public void Update()
	{
		// Prevents the current menu from blocking the raycast
		var stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
		if (stateInfo.IsName("Open"))
		{
			// This menu is visible. Block raycasts
			_canvasGroup.interactable = _canvasGroup.blocksRaycasts = true;
		}
		else
		{
			// This menu is not visible. Don't block raycasts.
			_canvasGroup.interactable = _canvasGroup.blocksRaycasts = false;
		}
	}
}
