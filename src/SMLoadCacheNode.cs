/*
 * One load step made of optional callbacks: begin, execute, an update poll, a progress fraction
 * and end. SMLoadCache calls begin for all nodes, then execute once and the update poll until it
 * returns true for each node in turn, then end for all nodes. A run-once node is marked done after
 * its end callback, so later cycles skip it.
 */
using UnityEngine;

public class SMLoadCacheNode	
{
	public delegate void OnExecuteDelegate();
	/// <summary>
	/// Returns true when the step is finished.
	/// </summary>
	public delegate bool OnWaitDelegate();
	/// <summary>
	/// Returns a fraction that Progress multiplies by mLoadChunk.
	/// </summary>
	public delegate float OnProgressDelegate();
	
	const byte RUN_ONCE_NONE 	= 0;
	const byte RUN_ONCE_TRUE 	= 1;
	const byte RUN_ONCE_DONE 	= 2;
	
	/// <summary>
	/// NONE means repeatable; TRUE means run once and not yet run; DONE is set after its end
	/// callback.
	/// </summary>
	byte mRunOnce = RUN_ONCE_NONE;
	
	public bool IsRunOnce() { return mRunOnce == RUN_ONCE_TRUE; }
	public bool HasRunOnce() { return mRunOnce == RUN_ONCE_DONE; }
	
	bool mCycleComplete = false;
	
	public bool IsCycleComplete() { return mCycleComplete; }
	
	OnExecuteDelegate 		OnLoadBeginDelegate;
	OnExecuteDelegate 		OnLoadEndDelegate;
	OnExecuteDelegate 		OnLoadExecuteDelegate;
	OnProgressDelegate		OnProgress;
	OnWaitDelegate 			OnLoadUpdateDelegate;
	
	/// <summary>
	/// Weight of this step in the cache's total. A value of 0 or less makes SMLoadCache assign an
	/// even share.
	/// </summary>
	float					mLoadChunk = 0;
	
	public static SMLoadCacheNode CreateNode( OnExecuteDelegate onExecute, OnWaitDelegate onUpdate )
	{
		return CreateNode( null, null, onExecute, onUpdate, null, 0, false );
	}
	
	public static SMLoadCacheNode CreateNode( OnExecuteDelegate onExecute, OnWaitDelegate onUpdate, float loadChunk )
	{
		return CreateNode( null, null, onExecute, onUpdate, null, loadChunk, false );
	}
	
	public static SMLoadCacheNode CreateNode( OnExecuteDelegate onBegin, OnExecuteDelegate onEnd, OnExecuteDelegate onExecute, OnWaitDelegate onUpdate, float loadChunk )
	{
		return CreateNode( onBegin, onEnd, onExecute, onUpdate, null, loadChunk, false );
	}
	
	public static SMLoadCacheNode CreateNode( OnExecuteDelegate onBegin, OnExecuteDelegate onEnd, OnExecuteDelegate onExecute, OnWaitDelegate onUpdate, OnProgressDelegate onProg, float loadChunk, bool runOnce )
	{
		// Returns null when all four step callbacks are null; a progress callback alone does not
		// count. RegisterCacheNode ignores a null node.
		if( onBegin == null && onEnd == null && onExecute == null && onUpdate == null )
		{
			return null;
		}
		
		SMLoadCacheNode cacheNode = new SMLoadCacheNode();
		
		cacheNode.OnLoadBeginDelegate 				= onBegin;
		cacheNode.OnLoadEndDelegate			 		= onEnd;
		
		cacheNode.OnLoadExecuteDelegate 			= onExecute;
		cacheNode.OnLoadUpdateDelegate 				= onUpdate;
		
		cacheNode.OnProgress						= onProg;
		
		cacheNode.mLoadChunk						= loadChunk;
		
		if( runOnce )
			cacheNode.mRunOnce = RUN_ONCE_TRUE;
		
		return cacheNode;
	}
	
	public virtual void OnLoadCacheBegin()
	{
		if( OnLoadBeginDelegate != null ) OnLoadBeginDelegate();
		
		// Clearing the flag makes the next UpdateCache run the execute step again.
		mCycleComplete = false;
	}
	
	public virtual void OnLoadExecute()
	{
		if( OnLoadExecuteDelegate != null )	OnLoadExecuteDelegate();
		
		// The flag is set even without an execute delegate, so the update poll still follows.
		mCycleComplete = true;
	}
	
	public virtual bool OnLoadUpdate() 	
	{
		if( OnLoadUpdateDelegate != null ) return OnLoadUpdateDelegate();
		// Without an update delegate, the step counts as finished right after execute.
		return true;
	}
	
	public virtual void OnLoadCacheEnd()
	{
		if( OnLoadEndDelegate != null ) OnLoadEndDelegate();
		
		// Only run-once nodes move to DONE, and only after their end callback, so they run for one
		// full cycle.
		if( IsRunOnce() )
			mRunOnce = RUN_ONCE_DONE;
		mCycleComplete = false;
	}
	
	public float LoadChunck() { return mLoadChunk; }
	
	public void SetChunck( float l ) { mLoadChunk = l; }
	
	/// <summary>
	/// Example: chunk 0.25 with OnProgress returning 0.4 gives 0.1. Without a progress delegate, it
	/// returns 0.
	/// </summary>
	public virtual float Progress() { if( OnProgress != null ) return mLoadChunk * OnProgress(); return 0; }
}
