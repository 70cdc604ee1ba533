/*
 * Keeps a MonsterMapClick state and raises OnStateChange with it each time MyState is set, even to
 * the same value.
 */
using UnityEngine;

internal class EventMonsterMapClick
{
    /// <summary>
    /// Writing this field directly skips the notification.
    /// </summary>
    public MonsterMapClick _state;

    private event StateChangeHandler _onChange;

    public MonsterMapClick MyState
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;

            Notification();
        }
    }

    public void Notification()
    {
        if (_onChange != null)
            _onChange(_state);
    }


    public event StateChangeHandler OnStateChange
    {
        add
        {
            _onChange += value;
        }
        remove
        {
            _onChange -= value;
        }
    }
}
