/*
 * Sends a gear-assignment request through UnitRpc.AssignGear, records the server's response code,
 * and on success updates the roster unit and removes the used gear. Call goes through Start, which
 * subscribes to the request task's events. Succeeded runs UpdateDomain before notifying the
 * caller, so callers can read LastResponseCode from their success handler. Failures go to the
 * service error handler, and Completed clears requestTask so another call can be sent.
 */
using System;

public class AssignGearService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    /// <summary>
    /// Keeps its last value, which is the enum default at first, until a server reply arrives; the
    /// immediate-success path never sets it.
    /// </summary>
    private GearResponseCode m_lastResponseCode;
    private ServiceActions actions;
    private Protos.AssignGearRequest originalRequest;
    private UnitRpc.AssignGearResponseTask requestTask;
    private int retryCount;

    private System.Action<Protos.AssignGearRequest,Protos.AssignGearResponse,byte[]> updateDomainHook = new System.Action<Protos.AssignGearRequest,Protos.AssignGearResponse,byte[]>((Protos.AssignGearRequest a, Protos.AssignGearResponse b, byte[] e) => {});
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public AssignGearService() {
        this.updateDomainHook = UpdateDomain;
    }
    
    public GearResponseCode LastResponseCode
    {
        get { return m_lastResponseCode; }
    }
    
    private void UpdateDomain(Protos.AssignGearRequest request, Protos.AssignGearResponse response, byte[] resultBytes)
    {
        // The cast maps by numeric value, so GearResponseCode must keep the same numbers as the
        // proto's response codes. Any non-SUCCESS code leaves the roster and gear list untouched.
        m_lastResponseCode = (GearResponseCode)response.ResponseCode;
        if (m_lastResponseCode != GearResponseCode.SUCCESS)
            return;

        // The unit is looked up by the request's UnitId and given the reply's unit; the gear the
        // server reports as used is then removed.
        _domain.Roster.UnitEquippedGear(request.UnitId, UnitUtil.CreateUnitDO(response.Unit));
        _domain.GearList.RemoveGear(response.GearUsed);
    }

    ~AssignGearService() 
    {
        this.updateDomainHook = ((Protos.AssignGearRequest a, Protos.AssignGearResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.AssignGearRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.AssignGearRequest request)
    {
        retryCount = 0;
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = UnitRpc.AssignGear(request, serviceActions);
            requestTask.Succeeded +=Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(UnitRpc.AssignGearResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(UnitRpc.AssignGearResponseTask response)
    {
        (this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>() ).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    private void RetrySucceeded()
    {
        retryCount = 0;
        Start(actions, originalRequest);
    }

    private void RetryFailed(String message)
    {
        actions.Failed(message);
    }

    private void Completed(UnitRpc.AssignGearResponseTask response)
    {
        var resultHandler = actions.Completed;

        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        requestTask = null;

        resultHandler();
    }

    /// <summary>
    /// Calls Succeeded on the actions and then ImmediatelyCompleted, matching the order of the
    /// server path.
    /// </summary>
    private void ImmediatelySucceeded() {
        actions.Succeeded();
        ImmediatelyCompleted();
    }

    private void ImmediatelyCompleted() {
        var resultHandler = actions.Completed;

        requestTask = null;
        actions = null;


        resultHandler();
    }
}
