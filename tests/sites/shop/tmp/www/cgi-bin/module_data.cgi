1	Free	F	1	1	L
2	List	I	1	0	R
