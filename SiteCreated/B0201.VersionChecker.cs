/*
 * Decides whether a site version, given as major, minor and release integers, is accepted for a
 * given ais1 version by looking the pair up in a fixed table of exact values written as nested if
 * statements. The single static method runs twenty-six outer tests on the ais1 triple. Inside the
 * one that matches, it tests the site triple against the versions that block lists. A match sets a
 * local flag that nothing resets, and the flag is returned after every outer test has run. Nothing
 * is kept between calls, so callers need no set-up and no particular call order.
 */
using System.Windows.Forms;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated
{
    public partial class B0201 : B0101
    {
        /// <summary>
        /// Returns true only when the ais1 triple is one of twenty-six listed versions and the site
        /// triple is one of that block's entries. The known versions, in order, are 1.0.1, 1.0.3,
        /// 1.10.0 to 1.10.2, 1.20.0 to 1.20.2, 1.30.0 to 1.30.4, 1.40.0, 1.40.1, 1.50.0 and 1.60.0
        /// to 1.60.9. Each block accepts every known version from 1.0.1 up to and including its own
        /// ais1 version. So a site may equal or trail the ais1 version but never lead it, and any
        /// unlisted triple in either argument gives false. Being protected static, it needs no
        /// instance.
        /// </summary>
        protected static bool VersionChecker(int ais1MajorVersion, int ais1MinorVersion, int ais1ReleaseVersion,
                                      int site1MajorVersion, int site1MinorVersion, int siteReleaseVersion)
        {
            // Starting at false means every unmatched input falls through to a false result. That
            // covers a major other than 1, negative parts, an ais1 version with no block such as
            // 1.60.10 or 2.0.0, and a site version that is newer than the ais1 version or absent
            // from its block. Every branch below only ever assigns true, so the result does not
            // depend on the order of the checks. Moving or duplicating a block changes nothing,
            // while deleting an entry turns that pair into false.
            bool b = false;

            // The oldest listed ais1 version, 1.0.1, accepts exactly one site version, its own.
            // Each part is compared by exact equality and there is no numeric ordering anywhere in
            // the method. So ais1 1.0.1 with site 1.0.0 returns false, just as site 1.0.3 does,
            // because neither triple appears in this block.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 0 && ais1ReleaseVersion == 1)
            {
                // Argument order matters. The first three parameters are the ais1 triple and the
                // last three are the site triple. A call with ais1 1.0.1 and site 1.60.9 returns
                // false, because this is the only entry in the 1.0.1 block. Swapping the two
                // triples gives ais1 1.60.9 and site 1.0.1, which returns true through the last
                // block's first entry.
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
            }

            // ais1 1.0.3 adds itself to the single entry that 1.0.1 accepts, giving two accepted
            // site versions. Release 2 is never listed, so ais1 1.0.3 paired with site 1.0.2 is
            // rejected, even though 1.0.2 falls between two accepted values. The table accepts
            // only the triples written into it.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 0 && ais1ReleaseVersion == 3)
            {
                // The site checks are separate if statements, not an else chain. No two of them
                // can match the same triple, so at most one assigns true, and running the later
                // tests after a match only costs the comparisons. Example: ais1 1.0.3 with site
                // 1.0.1 sets the flag here, and the next check leaves it alone.
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                // This entry is the block's own version. Passing the same triple for both
                // arguments reaches it and returns true. A site at 1.0.3 under ais1 1.0.1 gets no
                // such entry, because that block stops at 1.0.1.
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
            }

            // This is the first block for minor 10. Minor parts are compared as whole integers, so
            // 1.10.0 and 1.1.0 are different triples. ais1 1.1.0 matches no outer test and returns
            // false, and site 1.1.0 under ais1 1.10.0 is rejected as well. This block accepts
            // three site versions: the two 1.0 releases and 1.10.0.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 10 && ais1ReleaseVersion ==0)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                // 1.0.3 is the last 1.0 site release in the table. Every later block keeps both
                // 1.0 entries at the top, so sites 1.0.1 and 1.0.3 are accepted by every ais1
                // version from 1.0.3 onward. The only block that lacks 1.0.3 is the 1.0.1 block.
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                // Each block ends with an entry equal to its own ais1 triple. So passing the same
                // version for both arguments returns true whenever that version has a block.
                // Example: ais1 1.10.0 with site 1.10.0 passes the outer test, fails the two 1.0
                // checks and sets the flag here.
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
            }

            // ais1 1.10.1 accepts four site versions. Trace ais1 1.10.1 with site 1.10.2: the
            // outer test passes, all four inner tests fail because none has release 2, and the
            // flag stays false. The remaining outer tests all fail too, so the call returns false
            // and a site one release ahead is refused.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 10 && ais1ReleaseVersion == 1)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                // Entries within each block are in ascending version order. The order has no
                // effect on the result. Keeping it lets consecutive blocks be compared entry by
                // entry, showing that each block repeats the previous block's list and adds its
                // own version at the end.
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
            }

            // ais1 1.10.2 is the last 1.10 release in the table and accepts five site versions,
            // every known version up to itself. A later 1.10 release such as 1.10.3 has no block,
            // so it is rejected as an ais1 version. It also appears in no site list, so it is
            // rejected as a site version.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 10 && ais1ReleaseVersion == 2)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                // Release 2 is the highest 1.10 site entry in any block. For minor 10, only site
                // releases 0, 1 and 2 can ever be accepted.
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
            }

            // Moving to minor 20 keeps the five earlier site versions and adds 1.20.0, for six.
            // Minors in the table step 0, 10, 20, 30, 40, 50, 60. No block covers an in-between
            // minor such as 15, so ais1 1.15.0 returns false whatever the site triple is.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 20 && ais1ReleaseVersion == 0)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                // The six entries end here with the block's own 1.20.0. Site 1.20.1 under this
                // ais1 is one release ahead and is refused. Later blocks accept it.
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
            }

            // ais1 1.20.1 accepts seven site versions. Example: site 1.10.2 with ais1 1.20.1
            // matches the fifth inner check and returns true. Site 1.20.2 with the same ais1 is
            // refused because it is newer.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 20 && ais1ReleaseVersion == 1)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
            }

            // ais1 1.20.2 accepts eight site versions, ending with itself. Each outer test
            // compares all three ais1 parts exactly, so no two outer blocks can both run. A call
            // therefore examines at most one block's inner checks, although all twenty-six outer
            // tests are evaluated every time.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 20 && ais1ReleaseVersion == 2)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
            }

            // ais1 1.30.0 carries forward the eight 1.0, 1.10 and 1.20 site versions and adds
            // 1.30.0, giving nine. A site at 1.30.1 under this ais1 is one release ahead and is
            // rejected.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 30 && ais1ReleaseVersion == 0)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    // The 1.30.0 block ends on its own version, like every block. Its ninth place
                    // matches 1.30.0's position in the ordered list of known versions.
                    b = true;
                }
            }

            // ais1 1.30.1 accepts ten site versions. A new ais1 block must repeat every earlier
            // site entry. If one is left out, that pair silently returns false, because nothing
            // else in the method accepts it.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 30 && ais1ReleaseVersion == 1)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 1)
                {
                    b = true;
                }
            }

            // ais1 1.30.2 accepts eleven site versions: the ten from the 1.30.1 block, in the same
            // order, and then 1.30.2.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 30 && ais1ReleaseVersion == 2)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 2)
                {
                    // Eleven entries end here. Sites 1.30.3 and 1.30.4 have no entry in this
                    // block, so both are refused under ais1 1.30.2. Later blocks accept them.
                    b = true;
                }
            }

            // ais1 1.30.3 accepts twelve site versions. Example: site 1.30.3 with ais1 1.30.3
            // passes the outer test and the final inner test, so it returns true. Site 1.30.4 with
            // the same ais1 passes the outer test but no inner test, so it returns false.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 30 && ais1ReleaseVersion == 3)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 3)
                {
                    b = true;
                }
            }

            // ais1 1.30.4 is the highest 1.30 release listed and accepts thirteen site versions.
            // Releases within minor 30 run from 0 to 4 without gaps, so every 1.30 site up to the
            // ais1 release is accepted here.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 30 && ais1ReleaseVersion == 4)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 4)
                {
                    // Release 4 is the highest 1.30 site entry anywhere in the table. Site 1.30.5
                    // is refused under every ais1 version.
                    b = true;
                }
            }

            // ais1 1.40.0 accepts fourteen site versions: all thirteen earlier ones and 1.40.0.
            // Site versions jump from 1.30.4 straight to minor 40. A site such as 1.35.0 has no
            // entry in this block or in any later one.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 40 && ais1ReleaseVersion == 0)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 0)
                {
                    // The fourteenth entry is the block's own version. Site 1.40.1 is not listed
                    // here, so it is accepted only from ais1 1.40.1 onward.
                    b = true;
                }
            }

            // ais1 1.40.1 accepts fifteen site versions. The 1.40 line has only releases 0 and 1
            // in the table, so ais1 1.40.2 has no block and returns false for any site.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 40 && ais1ReleaseVersion == 1)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 1)
                {
                    b = true;
                }
            }

            // ais1 1.50.0 is the only 1.50 version in the table and accepts sixteen site versions.
            // 1.50.1 appears nowhere, neither as an ais1 block nor as a site entry, so passing it
            // in either argument gives false.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 50 && ais1ReleaseVersion == 0)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 50 && siteReleaseVersion == 0)
                {
                    // 1.50.0 is the sole minor-50 site entry. Every block from here on includes
                    // it.
                    b = true;
                }
            }

            // From ais1 1.60.0 on, the blocks step one release at a time within minor 60, each
            // adding exactly one entry. ais1 1.60.0 accepts seventeen site versions: the sixteen
            // up to 1.50.0 and 1.60.0 itself.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 60 && ais1ReleaseVersion == 0)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 50 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 0)
                {
                    // The seventeenth entry closes this block. Site 1.60.1 under ais1 1.60.0
                    // passes the outer test but matches nothing here, so it returns false.
                    b = true;
                }
            }

            // ais1 1.60.1 accepts eighteen site versions. Example: site 1.50.0 matches the
            // sixteenth inner check and returns true. Site 1.60.2 matches none and returns false.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 60 && ais1ReleaseVersion == 1)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 50 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 1)
                {
                    b = true;
                }
            }

            // ais1 1.60.2 accepts nineteen site versions. In every block, the number of accepted
            // site versions equals the ais1 version's position in the ordered list, counting 1.0.1
            // as first. 1.60.2 is nineteenth.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 60 && ais1ReleaseVersion == 2)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 50 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 2)
                {
                    b = true;
                }
            }

            // ais1 1.60.3 accepts twenty site versions. A site triple with a major other than 1,
            // such as 2.0.0, fails every inner test, because each one requires site1MajorVersion
            // to equal 1.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 60 && ais1ReleaseVersion == 3)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 50 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 3)
                {
                    b = true;
                }
            }

            // ais1 1.60.4 accepts twenty-one site versions; the last five are 1.60.0 through
            // 1.60.4. A site release of 5 or more under this ais1 is rejected.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 60 && ais1ReleaseVersion == 4)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 50 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 4)
                {
                    b = true;
                }
            }

            // ais1 1.60.5 accepts twenty-two site versions. Trace ais1 1.60.5 with site 1.0.3:
            // this outer test passes and the second inner test sets the flag. The later inner
            // tests fail without touching it, no other outer test passes, and true is returned at
            // the end.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 60 && ais1ReleaseVersion == 5)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 50 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 5)
                {
                    // The twenty-second entry matches the block's own 1.60.5. The five entries
                    // before it cover 1.60.0 through 1.60.4.
                    b = true;
                }
            }

            // ais1 1.60.6 accepts twenty-three site versions. Sites 1.60.7 and later are refused
            // here.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 60 && ais1ReleaseVersion == 6)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 50 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 5)
                {
                    b = true;
                }
                // This final entry is the only place in the block where a 1.60.6 site is accepted.
                // Under ais1 1.60.5, site 1.60.6 passes no check and returns false.
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 6)
                {
                    b = true;
                }
            }

            // ais1 1.60.7 accepts twenty-four site versions. Example: site 1.60.7 returns true
            // through the final check, and site 1.60.8 returns false.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 60 && ais1ReleaseVersion == 7)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 50 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 5)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 6)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 7)
                {
                    b = true;
                }
            }

            // ais1 1.60.8 accepts twenty-five site versions: every known version except 1.60.9.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 60 && ais1ReleaseVersion == 8)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 50 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 5)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 6)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 7)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 8)
                {
                    b = true;
                }
            }

            // ais1 1.60.9 is the newest version in the table and accepts all twenty-six site
            // versions. An ais1 version past it, such as 1.60.10 or 1.70.0, matches no outer test
            // and returns false even with a site of 1.60.9 or older. Such a version is accepted
            // only once a block for it lists every known site version plus itself.
            if (ais1MajorVersion == 1 && ais1MinorVersion == 60 && ais1ReleaseVersion == 9)
            {
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 0 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 10 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 20 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 30 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 40 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 50 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 0)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 1)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 2)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 3)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 4)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 5)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 6)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 7)
                {
                    b = true;
                }
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 8)
                {
                    b = true;
                }
                // This is the last inner check of the last block. Across all twenty-six blocks the
                // table holds 351 accepted pairs, the sum 1 + 2 + ... + 26.
                if (site1MajorVersion == 1 && site1MinorVersion == 60 && siteReleaseVersion == 9)
                {
                    b = true;
                }
            }
            // Reached after every outer test has run, since no branch returns early. The flag is
            // true only when exactly one outer block and exactly one of its site entries matched;
            // otherwise it keeps its starting false.
            return b;
        }
    }
}
