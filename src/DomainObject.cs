/*
 * Base class for domain objects that lets views observe changes. Subclasses call Change after they
 * mutate state, which raises OnChange. While SuspendChangeEvents is true, those calls are only
 * counted. When suspension is switched off, a single event is raised if any calls were counted, so
 * many changes made in a batch reach listeners once.
 */
using System;
using Protos;

public abstract class DomainObject
{
    [Inject]
    protected Domain _domain;

    bool _suspendChangeEvents;
    int _missedChangeEventsDueToSuspension;

    protected DomainObject () 
    {}

    //==================================
    //	event
    //==================================
    private event Action _onChange;
    public event Action OnChange
    {
        add
        {
            //Protect incase view triggers so it only registers once
            _onChange -= value;
            _onChange += value;
        }
        remove
        {
            _onChange -= value;
        }
    }

    public bool SuspendChangeEvents
    {
        get{return _suspendChangeEvents;}
        // Setting the current value again does nothing. Switching on clears the counter. Switching
        // off raises one Change if anything was missed, so three suppressed changes produce one
        // event.
        set
        {
            if (value != _suspendChangeEvents)
            {
                _suspendChangeEvents = value;

                if (_suspendChangeEvents)
                {
                    _missedChangeEventsDueToSuspension = 0;
                }
                else
                {
                    //Any missed events?
                    if (_missedChangeEventsDueToSuspension > 0)
                    {
                        Change ();
                    }
                }
            }
        }
    }

    private void MissedChangeEventDueToSuspension ()
    {
        _missedChangeEventsDueToSuspension++;
    }

    protected void Change ()
    {
        // With no subscribers, nothing is counted. A handler added during suspension gets no event
        // on resume for changes made before it subscribed.
        if (_onChange != null)
        {
            if (SuspendChangeEvents)
            {
                MissedChangeEventDueToSuspension();
            }
            else
            {
                _onChange ();
            }
        }
    }
}
