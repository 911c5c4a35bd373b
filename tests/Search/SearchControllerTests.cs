/*
 * Runs the business-object search engine against the seeded company and compares the object keys
 * it returns. Objects builds one object type's search from Like filters placed on its conditional
 * list, with closed and frozen data included. Search runs a SearchController for one term over
 * those object types, turns each hit into "type:key", sorts the result, and requires one Notify
 * call per object type searched. The tests that change OCRD or OOPR rows undo the change in
 * finally blocks, so later tests see the seeded data again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjectSearch.Control;
using BusinessObjectSearch.Model;
using SBO.DataAccess;
using Xunit;

namespace Tests.Search
{
    /// <summary>
    /// The business-object search engine on the seeded company: words matched in each object's
    /// fields, joined by the filters' operators, with the frozen-data rule.
    /// </summary>
    public class SearchControllerTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test connects before it runs.
        /// </summary>
        public SearchControllerTests()
        {
            Host.Connect();
        }

        private static SearchObjects Objects(string objectType, params SearchObjectFilter[] conditional)
        {
            // Frozen and closed data start included; the frozen-data test switches this off on the
            // object it built.
            return new SearchObjects { ObjectType = objectType, ConditionalFilter = conditional.ToList(), IncludeClosedAndFrozenData = true };
        }

        /// <summary>
        /// Value defaults to null; some tests pass one, such as "C3" or "A0", to give a filter its
        /// own text.
        /// </summary>
        private static SearchObjectFilter Like(string field, string value = null)
        {
            return new SearchObjectFilter { Field = field, SearchOperation = SearchOperation.Like, Value = value };
        }

        private static List<string> Search(string term, params SearchObjects[] objects)
        {
            var notified = new List<string>();
            var controller = new SearchController(new SearchOptions { SearchTerm = term, SearchObjects = objects.ToList(), NotificationDuringSearch = "Searching" });
            // Each Notify raised during Search is recorded; the count checked below must equal the
            // number of object types, e.g. two for partners and items.
            controller.Notify += (sender, e) => notified.Add(e.ToString());
            // A hit becomes its type and key joined by a colon, e.g. "2:C20000"; sorting lets the
            // expected arrays be compared in order.
            var found = controller.Search().Select(x => x.ObjectType + ":" + x.ObjectKey).OrderBy(x => x).ToList();
            Assert.Equal(objects.Length, notified.Count);
            return found;
        }

        [Fact]
        public void Words_find_partners_and_items_in_any_of_their_fields()
        {
            // "Nor" must match two partners through their name or code fields, while the item type
            // adds no hit through ItemName.
            Assert.Equal(new[] { "2:C20000", "2:C40000" }, Search("Nor", Objects("2", Like("OCRD.CardName"), Like("OCRD.CardCode")), Objects("4", Like("ItemName"))));
            // With the term "0", the filter values narrow the result: C20000 and C40000 also
            // contain a 0, yet only C30000 among the partners comes back, along with the items
            // A00001 and A00002.
            Assert.Equal(new[] { "2:C30000", "4:A00001", "4:A00002" }, Search("0", Objects("2", Like("OCRD.CardName"), Like("OCRD.CardCode", "C3")), Objects("4", Like("ItemCode", "A0"))));
        }

        [Fact]
        public void Strict_filters_must_all_match_and_advanced_conditions_must_hold()
        {
            var customers = Objects("2", Like("OCRD.CardCode", "0"));
            // The strict Equal filter on card type C must hold alongside the Like filter; with an
            // empty term three customers remain.
            customers.StrictFilter.Add(new SearchObjectFilter { Field = "OCRD.CardType", SearchOperation = SearchOperation.Equal, Value = "C" });
            Assert.Equal(new[] { "2:C20000", "2:C30000", "2:C40000" }, Search(string.Empty, customers));

            // A condition written as SQL text is added to the same search and must drop C30000
            // from the three found before.
            customers.AdvancedFilter.Add("OCRD.CardCode <> 'C30000'");
            Assert.Equal(new[] { "2:C20000", "2:C40000" }, Search(string.Empty, customers));
        }

        [Fact]
        public void Frozen_partners_are_left_out_unless_asked_for()
        {
            // Freezing C40000 changes the seeded company, so the finally block below puts its
            // freeze fields back.
            DataLayer.ExecuteCommand("UPDATE OCRD SET FrozenFor = 'Y' WHERE CardCode = 'C40000'");
            try
            {
                var partners = Objects("2", Like("OCRD.CardName"));
                Assert.Contains("2:C40000", Search("Nord", partners));
                // The same object, now excluding frozen data, must leave C40000 out for the same
                // term.
                partners.IncludeClosedAndFrozenData = false;
                Assert.DoesNotContain("2:C40000", Search("Nord", partners));

                // Frozen from yesterday to tomorrow: frozen today, so left out as well.
                DataLayer.ExecuteCommand(string.Format("UPDATE OCRD SET FrozenFrom = '{0:yyyyMMdd}', FrozenTo = '{1:yyyyMMdd}' WHERE CardCode = 'C40000'", DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1)));
                // FrozenFor is still 'Y' here, together with a date range around today.
                Assert.DoesNotContain("2:C40000", Search("Nord", partners));
            }
            finally
            {
                // Clears the flag and both dates whether or not an assertion failed.
                DataLayer.ExecuteCommand("UPDATE OCRD SET FrozenFor = 'N', FrozenFrom = NULL, FrozenTo = NULL WHERE CardCode = 'C40000'");
            }
        }

        [Fact]
        public void Opportunities_are_found_under_their_own_id()
        {
            // Inserts one open opportunity with id 97001; the search must report it as type 97
            // with that OpprId as its key.
            DataLayer.ExecuteCommand("INSERT INTO OOPR (OpprId, Name, CardName, OpenDate, Status) VALUES (97001, 'Nordic deal', 'Nordic', '20260101', 'O')");
            try
            {
                Assert.Equal(new[] { "97:97001" }, Search("Nordic deal", Objects("97", Like("OOPR.Name"))));
            }
            finally
            {
                // Removes the inserted opportunity even when the assertion failed.
                DataLayer.ExecuteCommand("DELETE FROM OOPR WHERE OpprId = 97001");
            }
        }
    }
}
