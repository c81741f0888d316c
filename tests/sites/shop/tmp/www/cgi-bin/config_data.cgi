$_CONFIG_site_version = '1.60.9';
