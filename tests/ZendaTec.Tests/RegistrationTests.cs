/*
 * Passes payment-notification fields, given as parallel arrays of names and values, to
 * AppRegistration's AddToSubsDB, AddToSalesDB and AddToItemsDB. The tests check the arrays these
 * methods return and the rows they write. Hosts.Sql reads those rows back by a new random
 * transaction id, so runs do not collide.
 */
using System;
using System.Data;
using Xunit;

namespace ZendaTec.Tests
{
    public class RegistrationTests
    {
        static readonly string PayPal = Hosts.Setting("PayPalConnectionString");

        [Fact]
        public void PayPalRecordsLandInTheDatabase()
        {
            string txn = "TX" + Guid.NewGuid().ToString("N").Substring(0, 10);
            AppRegistration registration = new AppRegistration();

            string[] subs = registration.AddToSubsDB(new[] { "txn_id", "first_name", "payer_email", "amount", "transaction_subject" },
                new[] { txn, "Ann", "ann@example.com", "9.99", "Monthly" }, PayPal);
            // AddToSubsDB returns txn id, subject, first name and email in that order;
            // ipn_track_id, which was not supplied, is stored as an empty string.
            Assert.Equal(new[] { txn, "Monthly", "Ann", "ann@example.com" }, new[] { subs[0], subs[1], subs[2], subs[3] });
            DataRow sub = Hosts.Sql("SELECT * FROM rt_subs WHERE [txn_id] = @p0", txn).Rows[0];
            Assert.Equal("9.99", sub["amount"]);
            Assert.Equal("", sub["ipn_track_id"]);

            string[] sales = registration.AddToSalesDB(new[] { "txn_id", "first_name", "payer_email", "mc_gross", "num_cart_items" },
                new[] { txn, "Ann", "ann@example.com", "20.00", "2" }, PayPal);
            Assert.Equal(new[] { "Ann", "ann@example.com" }, new[] { sales[0], sales[1] });
            DataRow sale = Hosts.Sql("SELECT * FROM rt_paypal_sales WHERE [txn_id] = @p0", txn).Rows[0];
            Assert.Equal("20.00", sale["mc_gross"]);
            // all_data keeps the raw name=value pairs one per line, payer_email among them.
            Assert.Contains("payer_email=ann@example.com\n", (string)sale["all_data"]);

            string[] items = registration.AddToItemsDB(
                new[] { "txn_id", "num_cart_items", "item_name1", "quantity1", "mc_gross_1", "item_name2", "quantity2", "mc_gross_2" },
                new[] { txn, "2", "Atlas", "1", "12.00", "Epic", "3", "8.00" }, PayPal);
            Assert.Equal(new[] { txn, "3" }, new[] { items[0], items[1] });
            // Two numbered item groups become two rows; ordered by name, Epic comes second, with
            // its values kept as strings.
            DataTable rows = Hosts.Sql("SELECT [item_name], [quantity], [mc_gross] FROM rt_paypal_items WHERE [txn_id] = @p0 ORDER BY [item_name]", txn);
            Assert.Equal(2, rows.Rows.Count);
            Assert.Equal(new object[] { "Epic", "3", "8.00" }, rows.Rows[1].ItemArray);
        }

        [Fact]
        public void RecurringPaymentRecordsOneItem()
        {
            string txn = "RP" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // Even with num_cart_items 0, a recurring_payment takes its item from item_name1,
            // giving one row.
            new AppRegistration().AddToItemsDB(new[] { "txn_id", "num_cart_items", "txn_type", "item_name1", "quantity1" },
                new[] { txn, "0", "recurring_payment", "Monthly", "1" }, PayPal);
            Assert.Equal("Monthly", Hosts.Sql("SELECT [item_name] FROM rt_paypal_items WHERE [txn_id] = @p0", txn).Rows[0][0]);
        }
    }
}
