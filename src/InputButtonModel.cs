/*
 * Keeps one on/off flag per action index in a bool array, and lets callers set, merge, copy and
 * test those flags. The nested constant classes map pad, menu and direction buttons onto the same
 * indexes. Init must run before any other member, because every method indexes the array and an
 * unset array throws NullReferenceException. The struct's only field is an array reference, so
 * copies of the struct share one set of flags: On, Clear or Set through one copy is seen by all
 * the others.
 */
using UnityEngine;

public struct InputButtonModel
{
    /// <summary>
    /// Pad buttons of the minigames as action indexes (Define.Input.ActionButton), for Has and ==.
    /// </summary>
    public static class Value
    {
        public const int A = Define.Input.ActionButton.Basic_UseItem;
        /// <summary> Lane to the left: the forward move. </summary>
        public const int L = Define.Input.ActionButton.Movement_Forward;
        /// <summary> Lane to the right: the backward move. </summary>
        public const int R = Define.Input.ActionButton.Movement_Backward;
    }

    /// <summary>
    /// Menu buttons as action indexes.
    /// </summary>
    public static class Button
    {
        public const int Cancel = Define.Input.ActionButton.Menu_Close;
    }

    /// <summary>
    /// The left-hand direction pad, which turns the player, as action indexes.
    /// </summary>
    public static class Buttoninfo
    {
        public static class Button
        {
            public const int LEFT_UP = Define.Input.ActionButton.Movement_LookForward;
            public const int LEFT_RIGHT = Define.Input.ActionButton.Movement_LookRight;
            public const int LEFT_DOWN = Define.Input.ActionButton.Movement_LookBackward;
            public const int LEFT_LEFT = Define.Input.ActionButton.Movement_LookLeft;
        }
    }

    private bool[] mActionButtonFlags;

    public bool IsAnyInput
    {
        get
        {
            return System.Array.IndexOf(mActionButtonFlags, true) != -1;
        }
    }

    /// <summary>
    /// Tests one flag instead of comparing two values, so input == Value.A reads as whether that
    /// action is on. An index outside the array throws.
    /// </summary>
    public static bool operator == (InputButtonModel action, int button)
    {
        return action.mActionButtonFlags[button];
    }

    public static bool operator != (InputButtonModel action, int button)
    {
        return !action.mActionButtonFlags[button];
    }

    public static bool operator == (int button, InputButtonModel action)
    {
        return action.mActionButtonFlags[button];
    }

    public static bool operator != (int button, InputButtonModel action)
    {
        return !action.mActionButtonFlags[button];
    }

    public override bool Equals(object obj)
    {
        return base.Equals (obj);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode ();
    }

    public void Init()
    {
        mActionButtonFlags = new bool[53];
    }

    /// <summary>
    /// Only the upper bound is checked, so an index past the array reads as not pressed while a
    /// negative index throws.
    /// </summary>
    public bool Has(int button)
    {
        if (button >= mActionButtonFlags.Length)
        {
            return false;
        }
        else
        {
            return mActionButtonFlags[button];
        }
    }

    public bool Has(int[] buttons)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (mActionButtonFlags[buttons[i]])
            {
                return true;
            }
        }

        return false;
    }

    public void Clear()
    {
        for (int i = 0; i < mActionButtonFlags.Length; i++)
        {
            mActionButtonFlags[i] = false;
        }
    }

    public void On(int button)
    {
        mActionButtonFlags[button] = true;
    }

    /// <summary>
    /// Turns on here every flag that is on in action and leaves flags that are already on. The loop
    /// runs over action's length, so action must not be longer than this array.
    /// </summary>
    public void On(InputButtonModel action)
    {
        for (int i = 0; i < action.mActionButtonFlags.Length; i++)
        {
            if (action.mActionButtonFlags[i])
            {
                mActionButtonFlags[i] = true;
            }
        }
    }

    public void Off(int button)
    {
        mActionButtonFlags[button] = false;
    }

    public void Off(InputButtonModel action)
    {
        for (int i = 0; i < action.mActionButtonFlags.Length; i++)
        {
            if (!action.mActionButtonFlags[i])
            {
                mActionButtonFlags[i] = false;
            }
        }
    }

    /// <summary>
    /// Copies element by element instead of taking input's array, so later changes to input do not
    /// show up here. Input must be at least as long as this array.
    /// </summary>
    public void Set(InputButtonModel input)
    {
        for (int i = 0; i < mActionButtonFlags.Length; i++)
        {
            mActionButtonFlags[i] = input.mActionButtonFlags[i];
        }
    }
}
