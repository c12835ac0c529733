// Stand-in for the card payment service (Stripe.net, a billing service that is not served here):
// just the names that Reserva.xaml.cs calls. It answers unpaid: every token request is declined
// with a StripeException, unless a test's own call has set AcceptCards.
using System;

namespace Stripe
{
    public static class StripeConfiguration
    {
        public static string ApiKey { get; private set; }

        public static void SetApiKey(string key)
        {
            ApiKey = key;
        }
    }

    public class StripeCreditCardOptions
    {
        public string Number { get; set; }
        public int ExpirationYear { get; set; }
        public int ExpirationMonth { get; set; }
        public string Cvc { get; set; }
    }

    public class StripeTokenCreateOptions
    {
        public StripeCreditCardOptions Card { get; set; }
    }

    public class StripeToken
    {
        public string Id { get; set; }
    }

    public class StripeException : Exception
    {
        public StripeException(string message) : base(message) { }
    }

    public class StripeTokenService
    {
        /// <summary>
        /// False unless a test switches it on; only then is a card turned into a token.
        /// </summary>
        public static bool AcceptCards { get; set; }

        public StripeToken Create(StripeTokenCreateOptions options)
        {
            if (!AcceptCards)
                throw new StripeException("Your card was declined.");
            return new StripeToken { Id = "tok_" + Guid.NewGuid().ToString("N") };
        }
    }
}
