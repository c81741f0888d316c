1	1	1	0	Name	icon.gif	T	20	1		1	1
2	1	0	1	Kind		S			a\nb	0	1
