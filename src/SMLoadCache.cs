/*
 * Runs an ordered list of load nodes, one step per UpdateCache call. OnLoadCacheBegin fixes chunk
 * weights once and calls each node's begin hook. UpdateCache executes the current node and moves
 * past it when its update returns true. Progress divides the sum of finished chunks plus the
 * current node's partial progress by the total weight.
 */
using UnityEngine;

public class SMLoadCache 
{	
	int mLocalCacheCount 	= 0;
	int mLocalCacheIndex 	= 0;
	
	MTools.MArray mNodeArray = new MTools.MArray( 2 );
	
	/// <summary>
	/// With the default true, UpdateCache returns true while nodes remain. False inverts that, so
	/// UpdateCache returns true only once all nodes are done.
	/// </summary>
	bool mTrueIsFalse = true;
	
	float mMaxProgress = 1;
	
	bool mProgressCalculated = false;
	
	public SMLoadCache()
	{
		
	}
	
	public SMLoadCache(  bool trueIsFalse )
	{
		mTrueIsFalse = trueIsFalse;
	}
	
	public void RegisterCacheNode( SMLoadCacheNode node )
	{
		if( node == null ) return;
		
		mNodeArray.addObject( node );
		
		mLocalCacheCount = mNodeArray.count();
	}
	
	public void OnLoadCacheBegin()
	{
		
		// Weights are computed once per cache. Nodes with a chunk of 0 or less get an even share;
		// for chunks 0, 0, 2, 0, three nodes get 0.25 each and the total is 2.75.
		if( !mProgressCalculated )
		{
			mMaxProgress = 0;
			
			for( int i = 0; i < mLocalCacheCount; ++i )
			{
				SMLoadCacheNode cache = (SMLoadCacheNode)mNodeArray.objectAtIndex( i );
				
				float chunk = cache.LoadChunck();
				
				if( chunk <= 0 )
				{
					chunk = 1.0f / mLocalCacheCount;
					
					cache.SetChunck( chunk );
				}
				
				mMaxProgress += chunk;
			}
			
			mProgressCalculated = true;
		}
		
		// Restarts at the first node for the new cycle. NextNode then skips run-once nodes that
		// have already finished.
		mLocalCacheIndex = 0;
		
		for( int i = 0; i < mLocalCacheCount; ++i )
		{
			SMLoadCacheNode cache = (SMLoadCacheNode)mNodeArray.objectAtIndex( i );
			
			cache.OnLoadCacheBegin();
		}
	}
	
	public void OnLoadCacheEnd()
	{
		mLocalCacheIndex = 0;
		
		for( int i = 0; i < mLocalCacheCount; ++i )
		{
			SMLoadCacheNode cache = (SMLoadCacheNode)mNodeArray.objectAtIndex( i );
			
			cache.OnLoadCacheEnd();
		}
	}
	
	public SMLoadCacheNode NextNode()
	{
		SMLoadCacheNode node = null;
		
		while( mLocalCacheIndex < mLocalCacheCount )
		{
			SMLoadCacheNode tmp = (SMLoadCacheNode)mNodeArray.objectAtIndex( mLocalCacheIndex );
			
			if( tmp.HasRunOnce() )
			{
				++mLocalCacheIndex;
				continue;
			}
			
			node = tmp;
			
			break;
		}
		
		return node;
	}
	
	public bool UpdateCache()
	{
		if( mLocalCacheIndex < mLocalCacheCount )
		{
			SMLoadCacheNode node = NextNode();
			
			if( node != null )
			{
				// Execute runs once per cycle, and the update is polled on each call until it
				// returns true.
				if( !node.IsCycleComplete() ) node.OnLoadExecute();
				
				if( node.OnLoadUpdate() )
				{
					++mLocalCacheIndex;
				}
			}
		}
		
		return mTrueIsFalse == ( mLocalCacheIndex < mLocalCacheCount );
	}
	
	public float Progress()
	{
		if( mLocalCacheCount == 0 ) return 1;
		
		// Reports 0 until the first node is finished, even when that node reports partial
		// progress.
		if( mLocalCacheIndex == 0 || mMaxProgress == 0 ) return 0;
		
		if( mLocalCacheIndex >= mLocalCacheCount ) return 1;
		
		float progress = 0;
		SMLoadCacheNode node = null;
		
		// Example: chunks 0.25, 0.25 and 0.5 at index 2, with the third node at 0.5×0.4=0.2, give
		// (0.5+0.2)/1=0.7.
		for( int i = 0; i < mLocalCacheIndex; ++i )
		{
			node = (SMLoadCacheNode)mNodeArray.objectAtIndex( i );
			progress += node.LoadChunck();
		}
		
		node = (SMLoadCacheNode)mNodeArray.objectAtIndex( mLocalCacheIndex );
		
		progress += node.Progress();
		
		return ( progress / mMaxProgress );
	}
}
