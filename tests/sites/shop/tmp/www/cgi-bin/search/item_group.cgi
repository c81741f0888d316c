1	Snacks	1
2	Novels	2
