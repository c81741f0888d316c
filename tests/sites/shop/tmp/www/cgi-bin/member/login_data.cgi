u1	pw1	User One	2024/01/02	first
u2	pw2	User Two	2024/03/04	second
