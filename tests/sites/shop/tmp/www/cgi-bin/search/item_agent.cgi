1	Agent	1	1	shop001	/pay	Card	1	1	0	0	0
