1	1	Header	1	0
2		Footer		1
