1	Gift wrap	1	1	0	0	1	1	Wrap it	R	yes\nno
2	Note	0	1	0	0	2	1	A note		
