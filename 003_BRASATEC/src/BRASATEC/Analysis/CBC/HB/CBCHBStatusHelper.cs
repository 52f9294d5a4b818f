using System;

using CoCBCHBEngineLib;
using BRASATEC.Application;

namespace BRASATEC.Analysis.CBC.HB
{
    /// <summary>
    /// Adapts the application status object to the engine's progress and cancel callbacks.
    /// </summary>
    internal class CBCHBStatusHelper : ICBCHBStatus	
    {	
	    private IStatus IStatus;
    	
	    public CBCHBStatusHelper(IStatus IStatus) { this.IStatus = IStatus; }
	    public void SetStatusMessage(String bstrMsg) {
		    if (IStatus != null) { IStatus.SetMessage(bstrMsg); }
	    }
	    /// <summary>
	    /// With no status object the engine never sees a cancel.
	    /// </summary>
	    public bool CheckForCancel() { return ((IStatus != null) && (IStatus.CheckForCancel())); }
    }
}
