/*
 * Offers a static RequestReview call whose body performs no action.
 */
using UnityEngine;

public class NativeReviewRequest
{
    public NativeReviewRequest()
    {
    }
    
    public static void RequestReview()
    {
    }
}
