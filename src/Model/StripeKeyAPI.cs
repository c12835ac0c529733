/*
 * Carries the Stripe public key returned by ConfiguracionService.GetStripeKey.
 */
using System;

namespace TravelApp.Model
{
    public class StripeKeyAPI
    {
        public StripeKeyAPI() { }

        public String StripePublicKey { get; set; }
    }
}
