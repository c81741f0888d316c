1	Bank	1	1	0	Pay by bank	1	1000	100	1000	100	1000	100	1000	100	1000	100	1000	100	1000	100
2	Cash	1	2	0	On delivery	0														
