// Stand-in for the payment SDK behind the pay panels: no payment is ever made; it answers at once.
public static class Billing
{
    // Only a test's own code sets this; otherwise every payment answers unpaid.
    public static bool TestAnswersPaid;

    public static void Pay(string productId, System.Action<bool> result)
    {
        result(TestAnswersPaid);
    }
}
