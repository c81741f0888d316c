#!/usr/bin/perl
# Stand-in for the product's Perl breakdown scripts, which turn a site's server data into the site's tmp
# tree (they are not in this source). It only checks that the site's tmp/www folder is there: otherwise it
# says why on stderr and exits 1; else it exits 0 printing nothing.
# Arguments (from B0102.Run): siteId siteFolderName siteCreateMode sslUse. The working folder is SYS.
use strict;
use warnings;

my (undef, $siteFolderName) = @ARGV;
my $www = "../site/$siteFolderName/tmp/www";
if (!-d $www) {
    print STDERR "$www is missing\n";
    exit 1;
}
exit 0;
