/*
 * A plus/minus stepper for an integer kept between a minimum and a maximum. Pressing Fire1 while
 * one of its buttons is selected starts a coroutine. That coroutine steps once and then repeats
 * every 0.1 s until Fire1 is released, at which point LateUpdate stops all coroutines. After each
 * step, updateUI shows the value and greys out whichever button has hit its bound.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlusMinusManager : MonoBehaviour
{

    public Button buttonMinus, buttonPlus;
    public Text textValue;

    /// <summary>
    /// This is true from Fire1 down on a button until Fire1 up. It keeps the repeat loops running.
    /// </summary>
    private bool _isButtonTouchState = false;

    [SerializeField]
    private int _changeValue;

    [SerializeField]
    [Tooltip("Set minimum value")]
    private int _minimumValue;

    [SerializeField]
    [Tooltip("Set Maximum value")]
    private int _maximumValue = 10;

    [SerializeField]
    [Tooltip("Set Change unit")]
    private int _changeUnit = 1;

    public int MinimumValue
    {
        set
        {
            _minimumValue = value;
        }

        get
        {
            return _minimumValue;
        }

    }

    public int MaximumValue
    {
        set
        {
            _maximumValue = value;
        }

        get
        {
            return _maximumValue;
        }

    }

    public int ChangeUnit
    {
        set
        {
            _changeUnit = value;
        }

        get
        {
            return _changeUnit;
        }

    }

    void Update()
    {
        if (Input.GetButtonDown("Fire1") && !_isButtonTouchState)
        {
            _isButtonTouchState = true;
            Debug.Log("Begin");
            // The step direction comes from whichever UI object the EventSystem has selected.
            if (buttonMinus.gameObject == EventSystem.current.currentSelectedGameObject)
            {
                StartCoroutine(OnMinus());
            }
            else if (buttonPlus.gameObject == EventSystem.current.currentSelectedGameObject)
            {
                StartCoroutine(OnPlus());
            }
        }
    }

    void LateUpdate()
    {
        if (Input.GetButtonUp("Fire1") && _isButtonTouchState)
        {
            Debug.Log("END");
            _isButtonTouchState = false;
            // This also stops loops started through Plus or Minus, because every coroutine on this
            // component ends.
            StopAllCoroutines();
        }
    }

    public void setChangeValue(int _value)
    {
        _changeValue = _value;
    }

    /// <summary>
    /// The argument is ignored; the stored value is returned.
    /// </summary>
    public int getChangeValue(int _value)
    {
        return _changeValue;
    }

    public void Minus()
    {
        StartCoroutine(OnMinus());
    }

    public void Plus()
    {
        StartCoroutine(OnPlus());
    }

    IEnumerator OnMinus()
    {
        Debug.Log("Minus");
        do
        {
            // A step happens only while the value is above the minimum. Any overshoot is clamped:
            // with value 3, unit 5 and minimum 0, the value goes to -2 and is then set to 0.
            if (_changeValue > _minimumValue)
            {
                _changeValue -= _changeUnit;

                if (_changeValue < _minimumValue)
                {
                    _changeValue = _minimumValue;
                }
                updateUI();
            }
            // Because this is a do-while loop, one step always happens, even when the button is
            // not held.
            yield return new WaitForSeconds(0.1f);
        } while (_isButtonTouchState);
    }

    IEnumerator OnPlus()
    {
        Debug.Log("Plus");
        do
        {
            if (_changeValue < _maximumValue)
            {
                _changeValue += _changeUnit;

                if (_changeValue > _maximumValue)
                {
                    _changeValue = _maximumValue;
                }
                updateUI();
            }
            yield return new WaitForSeconds(0.1f);
        } while (_isButtonTouchState);
    }

    private void updateUI()
    {
        textValue.text = _changeValue.ToString();

        // A button is disabled only when the value equals its bound exactly; the clamping in the
        // step loops makes this possible.
        if (_changeValue == _minimumValue)
        {
            buttonMinus.interactable = false;
            buttonMinus.image.color = Color.gray;
        }
        else
        {
            buttonMinus.interactable = true;
            buttonMinus.image.color = Color.white;
        }

        if (_changeValue == _maximumValue)
        {
            buttonPlus.interactable = false;
            buttonPlus.image.color = Color.gray;
        }
        else
        {
            buttonPlus.interactable = true;
            buttonPlus.image.color = Color.white;
        }
    }
}
