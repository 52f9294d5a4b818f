/*
 * Adapts an IStatus to the ICBCHBStatus interface; with a null status, messages are dropped and
 * cancel checks return false.
 */
using System;

using CoCBCHBEngineLib;
using BRASATEC.Application;

namespace BRASATEC.Analysis.CBC.HB
{
    internal class CBCHBStatusHelper : ICBCHBStatus	
    {	
	    private IStatus status;
    	
	    public CBCHBStatusHelper(IStatus status) { this.status = status; }
	    public void SetStatusMessage(String bstrMsg) {
		    if (status != null) { status.SetMessage(bstrMsg); }
	    }
	    public bool CheckForCancel() { return ((status != null) && (status.CheckForCancel())); }
    }
}
