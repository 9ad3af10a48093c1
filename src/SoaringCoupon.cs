using UnityEngine;
using MTools;

public class SoaringCoupon : SoaringObjectBase
{
    private string  mCoupon;
    private string  mReciept;
	
	// Constructors / Destructors
	/// <summary>
	/// Initializes a new SoaringCoupon with a specific id and receipt.
	/// </summary>
	/// <param name='id'>
	/// Identifier : identification from the store and/or the corresponding money code.
	/// </param>
	/// <param name='reciept'>
	/// Transaction number : the receipt from the store it was purchased from.
	/// </param>
    public SoaringCoupon(string id, string reciept) : base(SoaringObjectBase.IsType.Object)
    {
        mCoupon = id ;
        mReciept = reciept ;
    }
	
	// Members
	/// <summary>
	/// Returns a <see cref="System.String"/> that represents the current <see cref="SoaringCoupon"/>.
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/> that represents the current <see cref="SoaringCoupon"/>.
	/// </returns>
    public override string ToString ()
	{
		// Only the coupon id is returned; the receipt is left out of this text.
		return mCoupon ;
	}
	
	/// <summary>
	/// Returns an instance of this class as a JSON encoded formatted string.
	/// </summary>
	/// <returns>
	/// An instance of this class as a JSON encoded formatted string suitable for server consumption.
	/// </returns>
	public override string ToJsonString()
	{
        // Both fields go between the quotes exactly as stored; a null field concatenates as empty
        // text, giving for example "receipt" : "".
        return "{\n\"coupon\" : \"" + mCoupon + "\",\n" +
		       "\"receipt\" : \"" + mReciept + "\"\n}" ;
	}
}

// End of File
